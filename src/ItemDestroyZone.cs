/*
 * Trigger volume that respawns entering items, either every item or only those whose type is in
 * the list, and plays a laser sound.
 */
using UnityEngine;

public class ItemDestroyZone : MonoBehaviour
{
    public Item.Type[] destroyType;
    public bool destroyEverything;
    public AudioSource laserAudio;

    private void OnTriggerEnter(Collider other) {
        // Only colliders with an Item on the same object count.
        Item otherItem = other.GetComponent<Item>();
        if (otherItem != null) {
            if (System.Array.Exists(destroyType, element => element == otherItem.type) || destroyEverything) {
                // Respawn asks the item's spawner for a replacement and destroys the entered item.
                otherItem.Respawn();
                laserAudio.Play();
            }
        }
    }
}
