/*
 * Lets a drone pick up one item at a time with a spring joint and shows a claw on a line to the
 * item. Triggers track the current candidate item. OnGrab toggles between attaching and releasing.
 * Update draws the line while the joint exists and resets the claw when the joint disappears for
 * other reasons, such as a repair zone removing the item's joints or the item being destroyed.
 * Each held item records the claw in its list so that respawning it can detach the claw first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGrabber : MonoBehaviour
{
    public Item grabbedItem;
    public Item toGrab;
    public Transform droneClaw;
    public Transform droneClawHomePos;
    public LineRenderer lineRenderer;

    private SpringJoint grabbedJoint;

    /// <summary>
    /// True after a grab, used in Update to tell a lost joint apart from never having grabbed.
    /// </summary>
    private bool hasGrabbed;

    public void OnGrab() {
        // A live joint means something is held, so this call releases it.
        if (grabbedJoint != null) {
            Destroy(grabbedJoint);
            ResettClaw();
            grabbedItem = null;
            hasGrabbed = false;
        }
        else if (toGrab != null && toGrab.isGrabbable) {
            grabbedItem = toGrab;
            // The joint lives on the item and connects it to the nearest body up the drone's
            // hierarchy.
            grabbedJoint = grabbedItem.gameObject.AddComponent<SpringJoint>();
            grabbedJoint.connectedBody = GetComponentInParent<Rigidbody>();
            // The anchor is the grabber's position in the item's local space, so the item hangs
            // from the point where it was grabbed.
            Vector3 anchor = grabbedItem.transform.InverseTransformPoint(transform.position);
            lineRenderer.enabled = true;
            droneClaw.parent = grabbedItem.transform;
            droneClaw.localPosition = grabbedItem.transform.InverseTransformPoint(transform.position);
            // The claw points away from the item's centre, from the centre out to the grab point.
            droneClaw.forward = (grabbedItem.transform.position - droneClaw.position)*-1;
            grabbedJoint.anchor = anchor;
            grabbedJoint.autoConfigureConnectedAnchor = false;
            // The item is pulled toward a point 0.3 units below the drone body's origin, with
            // spring strength 25. Collision stays enabled so the item can bump into the drone.
            grabbedJoint.connectedAnchor = new Vector3(0f, -0.3f, 0f);
            grabbedJoint.spring = 25;
            grabbedJoint.enableCollision = true;
            toGrab.attachedClaws.Add(droneClaw);
            hasGrabbed = true;
            toGrab = null;
        }
    }

    private void Update() {
        if (grabbedJoint != null) {
            lineRenderer.SetPosition(0, droneClawHomePos.position);
            lineRenderer.SetPosition(1, droneClaw.position);
        }
        else if (hasGrabbed && grabbedJoint == null && grabbedItem == null) {
            ResettClaw();
        }
        else if (hasGrabbed && grabbedJoint == null && grabbedItem != null) {
            ResettClaw();
            grabbedItem = null;
        }
    }
    void ResettClaw() {
        lineRenderer.enabled = false;
        if (grabbedItem != null) {
            grabbedItem.attachedClaws.Remove(droneClaw);
        }
        // The claw returns to its home transform with a fixed downward rotation.
        droneClaw.parent = droneClawHomePos;
        droneClaw.localPosition = Vector3.zero;
        droneClaw.rotation = Quaternion.Euler(new Vector3(-90, 0,0));
    }
    public void OnTriggerEnter(Collider other) {
        Item itemComp = other.GetComponent<Item>();
        if (itemComp != null) {
            if (itemComp.isGrabbable) {
                // The most recent grabbable item to enter becomes the candidate.
                toGrab = itemComp;
            }
        }
    }
    public void OnTriggerExit(Collider other) {
        // Leaving only clears the candidate if it was this collider's item, so an earlier item
        // exiting doesn't cancel a newer one.
        if (other.GetComponent<Item>() == toGrab) {
            toGrab = null;
        }
    }
}
