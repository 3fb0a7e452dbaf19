/*
 * Fires the weapon's shoot animation when an object tagged Player enters this trigger.
 */
using UnityEngine;

public class RedButton : MonoBehaviour
{
    public WeaponOfDoom weapon;

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player") {
            weapon.Shoot();
        }
    }
}
