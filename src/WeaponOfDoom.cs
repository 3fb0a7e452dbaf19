/*
 * Triggers the weapon's shoot animation and the planet's explosion animation.
 */
using UnityEngine;

public class WeaponOfDoom : MonoBehaviour
{
    public Animator planetAnimator;

    public void HitPlanet() {
        // Does nothing when no planet animator is assigned.
        if (planetAnimator != null){
            planetAnimator.SetTrigger("explode");
        }
    }

    public void Shoot() {
        GetComponent<Animator>().SetTrigger("shoot");
    }
}
