/*
 * Creates copies of a template object and keeps them linked back to this spawner. Awake hides the
 * template and spawns the first copy. Each copy appears at the template's position and rotation.
 * Any repair groups inside it are registered with the puzzle, and Item.Respawn calls back here to
 * make the replacement.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
    public GameObject ItemPrefab;
    public bool spawnInLocal;

    private Item spawnedItem;
    public Repairpuzzle puzzle;

    private void Awake() {
        // The template is a scene object that stays hidden; only the activated copies appear.
        ItemPrefab.SetActive(false);
        SpawnItem();
    }

    public void SpawnItem() {
        spawnedItem = Instantiate(ItemPrefab, ItemPrefab.transform.position, ItemPrefab.transform.rotation).GetComponent<Item>();
        spawnedItem.gameObject.SetActive(true);
        if (spawnInLocal) {
            // Puts the copy under the spawner's own parent rather than at the scene root.
            spawnedItem.transform.parent = transform.parent;
        }
        if (puzzle != null) {
            RepairGroup[] repairGroups = spawnedItem.GetComponentsInChildren<RepairGroup>();
            // Repairpuzzle drops these entries again once their objects are destroyed.
            puzzle.repairGroups.AddRange(repairGroups);
        }

        spawnedItem.spawner = this;
    }
}
