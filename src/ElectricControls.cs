/*
 * Plays a spark effect whenever an object tagged Player enters this trigger.
 */
using TMPro;
using UnityEngine;

public class ElectricControls : MonoBehaviour
{
    public ParticleSystem sparks;
    
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player") {
            sparks.Play();
        }
    }
}
