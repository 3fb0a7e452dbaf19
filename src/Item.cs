/*
 * Represents a pickable or placeable object. It ensures the object has a physics body, lets grab
 * and repair code remove its joints or its physics, and replaces it through its spawner when it is
 * destroyed. Claws parented to it are listed so that they can be detached before the object is
 * destroyed. Every collision plays its sound through the shared audio manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    public enum Type {
        PipePart,
         RobotLeftArm, RobotLeftLeg, RobotLeftHand, RobotLeftFoot,
         RobotRightArm, RobotRightLeg, RobotRightHand, RobotRightFoot,
         RobotHead,
         Wielder,
         Stuff
    }

    public bool isGrabbable = true;
    public ItemSpawner spawner;
    public Type type;
    /// <summary>
    /// Claws currently parented to this item; grabbers add and remove their entries.
    /// </summary>
    public List<Transform> attachedClaws;
    public float rigidbodyMass = 0.5f;

    private Rigidbody _rigi;
    public AudioClip audioClip;

    void Start() {
        _rigi = GetComponent<Rigidbody>();
        // A body is added with the configured mass only if the prefab has none.
        if (_rigi == null) {
            _rigi = gameObject.AddComponent<Rigidbody>();
            _rigi.mass = rigidbodyMass;
        }
    }

    public void SetUngrabbable() {
        isGrabbable = false;
        // Removing the spring joints drops the item from any drone holding it. The grabber's
        // Update then notices the missing joint and resets its claw.
        SpringJoint[] spj = GetComponents<SpringJoint>();
        foreach (SpringJoint joint in spj) {
            Destroy(joint);
        }
    }
    public void RemovePhysics() {
        Destroy(_rigi);
    }
    public void Respawn(bool checkChildren = true) {
        // Claws are unparented first so that destroying this object doesn't destroy them too.
        foreach (Transform claw in attachedClaws) {
            claw.parent = null;
        }

        // The result includes this item, hence the self check. Children are respawned with false
        // so they don't respawn their own descendants a second time.
        Item[] childItems = GetComponentsInChildren<Item>();
        if (checkChildren) {
            for (int i = 0; i < childItems.Length; i++) {
                if (childItems[i] != this) {
                    childItems[i].Respawn(false);
                }
            }
        }
        if (spawner != null) {
            spawner.SpawnItem();
        }
        Destroy(gameObject);
    }

    public void Grab(Transform drone) {
        Destroy(_rigi);
        transform.parent = drone;
    }

    public void Release() {
        _rigi = gameObject.AddComponent<Rigidbody>();
        _rigi.constraints = RigidbodyConstraints.FreezeRotation;
        // The parent must still be set here, so the released item inherits the velocity of the
        // holder's body before it is unparented.
        _rigi.velocity = transform.parent.GetComponentInParent<Rigidbody>().velocity;
        transform.parent = null;
    }

    public void OnCollisionEnter(Collision collision) {
        Anlasser.instance.audioManager.PlayCollisionClip(audioClip);
    }
}
