/*
 * Plays a collision sound on one shared audio source, using a fallback clip when the caller has
 * none.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource collisionSource;
    public AudioClip defaultClip;

    /// <summary>
    /// Setting the clip restarts the single source, so a new collision cuts off any sound already
    /// playing.
    /// </summary>
    public void PlayCollisionClip(AudioClip clip) {
        if (clip == null) {
            collisionSource.clip = defaultClip;
        }
        else {
            collisionSource.clip = clip;
        }
        collisionSource.Play();
    }
}
