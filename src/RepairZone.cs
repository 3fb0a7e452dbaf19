/*
 * Watches a trigger for an item of the needed type and, when its group is solved, can lock that
 * item into a set local pose.
 */
using UnityEngine;

public class RepairZone : MonoBehaviour
{
    public Item.Type neededItem;
    public Item placedItem;
    public bool wielding;

    public bool snapObject;
    public Vector3 snapPosition;
    public Vector3 snapRotation;
    public bool snapAsThisChild;

    /// <summary>
    /// Expects placedItem to be set; RepairGroup only calls this after checking every zone.
    /// </summary>
    public void SnapObject() {
        if (snapObject == false) { return; }
        if (snapAsThisChild)
            placedItem.transform.parent = transform;
        // The pose is local to this zone when snapAsThisChild is set, and otherwise local to the
        // item's existing parent.
        placedItem.transform.localPosition = snapPosition;
        placedItem.transform.localRotation = Quaternion.Euler(snapRotation);
        // Removing the joints and the body keeps the item fixed where it was placed and releases
        // it from any drone.
        placedItem.SetUngrabbable();
        placedItem.RemovePhysics();
    }

    private void OnTriggerEnter(Collider other) {
        Item item = other.GetComponent<Item>();
        if (item != null && item.type == neededItem) {
            // A later matching item replaces an earlier one.
            placedItem = item;
        }
    }
    private void OnTriggerExit(Collider other) {
        Item item = other.GetComponent<Item>();
        // Only the recorded item leaving clears the zone.
        if (item != null && placedItem == item) {
            placedItem = null;
        }
    }
}
