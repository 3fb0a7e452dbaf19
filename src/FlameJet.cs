/*
 * Drives a flame particle effect from an intensity between 0 and 1. Start caches the particle
 * system's main and emission modules. Both the property setter and Update push the intensity into
 * start speed and emission rate, so changes made in the inspector take effect too.
 */
using UnityEngine;

public class FlameJet : MonoBehaviour
{
    private ParticleSystem particleSystem;
    private ParticleSystem.MainModule psmain;
    private ParticleSystem.EmissionModule psemission;
    float maxRate = 100f;
    public float intensity {
        get {
            return _intensity;
        }
        set {
            _intensity = value;
            SetFlameIntensity(value);
        }
    }

    /// <summary>
    /// Backing value that the inspector edits directly; Update reapplies it each frame.
    /// </summary>
    [SerializeField, Range(0f,1f)] private float _intensity = 1f;


    // Start is called before the first frame update
    void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();
        psmain = particleSystem.main;
        psemission = particleSystem.emission;
    }

    // Update is called once per frame
    void Update()
    {
        SetFlameIntensity(_intensity);
    }

    void SetFlameIntensity(float value) {
        psmain.startSpeedMultiplier = value;
        // Intensity 0.5 gives a start speed multiplier of 0.5 and 50 particles per second.
        psemission.rateOverTimeMultiplier = value * maxRate;
    }
}
