/*
 * Holds a static reference to the most recent instance, exposing its progress bar and audio
 * manager to other scripts.
 */
using UnityEngine;

public class Anlasser : MonoBehaviour
{
    public static Anlasser instance;
    public ProgressBar progressBar;
    public AudioManager audioManager;

    private void Awake() {
        instance = this;
    }
}
