/*
 * Drives the drone's visual and audio feedback from the events its control script raises each
 * frame. Start subscribes two handlers to the acceleration event: one sets each of four flame
 * jets' intensity from the boost and movement direction, and the other tilts the body toward the
 * movement. Update keeps a ground icon under the drone.
 */
using System.Collections.Generic;
using UnityEngine;

public class DroneAnimationController : MonoBehaviour
{
    public AudioSource audioSource;

    public FlameJet jetN;
    public FlameJet jetS;
    public FlameJet jetW;
    public FlameJet jetE;
    DroneControl droneControl;
    public Transform icon;
    /// <summary>
    /// Each jet maps to the direction it points in the movement plane, which is compared against
    /// the movement direction below.
    /// </summary>
    Dictionary<FlameJet, Vector2> jetDirections;
    float maxTilt = 10f;

    void Start() {
        droneControl = GetComponentInParent<DroneControl>();
        droneControl.OnAccelerated += AnimateJets;
        droneControl.OnAccelerated += Tilt;
        jetDirections = new Dictionary<FlameJet, Vector2>() {
            {jetN, Vector2.up},
            {jetS, -Vector2.up},
            {jetE, Vector2.right},
            {jetW, -Vector2.right}
        };
    }
    private void Update() {
        // The icon follows the drone horizontally but is pinned just above height zero.
        icon.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
    }

    void AnimateJets(float boost, Vector2 dir) {
        foreach (FlameJet j in jetDirections.Keys) {
            // The jet opposite the movement gets full boost and the jet facing it gets none. With
            // dir (0,1) and boost 1, jetS gets 1, jetN gets 0, and jetE and jetW get 0.5 each.
            j.intensity = boost * (Vector2.Dot(-dir, jetDirections[j]) + 1f)/2f;
            if (boost > 0 && !audioSource.isPlaying) {
                audioSource.Play();
            }
            else if (boost == 0 && audioSource.isPlaying) {
                audioSource.Stop();
            }
        }
    }
    void Tilt(float boost, Vector2 dir) {
        // The axis is the movement direction turned a quarter turn in the ground plane, so the
        // drone leans toward where it moves, by up to maxTilt degrees at full boost.
        Vector3 axis = new Vector3(dir.y, 0, -dir.x);
        transform.rotation = Quaternion.AngleAxis(maxTilt * boost, axis);
    }
}
