/*
 * Flies a drone with a physics body from input messages. Move, boost and spawn values arrive as
 * InputValue callbacks and are stored in fields. Update turns them into a force and raises an
 * event with the boost and the normalized movement for the animation to use.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using System;

public class DroneControl : MonoBehaviour
{
    private Rigidbody _rigi;

    /// <summary>
    /// The body is looked up lazily on first use and cached after that.
    /// </summary>
    private Rigidbody Rigi {
        get {
            if (_rigi == null) {
                _rigi = GetComponent<Rigidbody>();
            }
            return _rigi;
        }
    }

    public float tiltMoveMultiplier = 1f;
    public float boostPower = 1000f;

    public event Action<float, Vector2> OnAccelerated;

    private Vector2 move;
    private float boost;
    private Vector3 spawnPos;

    void Start() {
        spawnPos = transform.position;
    }

    void Update()
    {
        // Horizontal input is scaled and added to straight up before normalizing. Move (1,0) with
        // multiplier 1 gives (1,1,0), normalized to about (0.71,0.71,0). The upward share
        // therefore shrinks as the multiplier grows.
        Vector3 dir = new Vector3(move.x, 0f, move.y);
        dir *= tiltMoveMultiplier;
        dir += Vector3.up;
        dir.Normalize();
        // No force is applied while boost is 0, so the drone then only falls.
        Rigi.AddForce(dir * boost * boostPower * Time.deltaTime);
        if (OnAccelerated != null) {
            OnAccelerated(boost, move.normalized);
        }
    }

    void Respawn() {
        // Velocity is cleared so the drone doesn't keep its momentum at the spawn point.
        Rigi.velocity = Vector3.zero;
        transform.position = spawnPos;
    }

    void OnMove(InputValue value) {
        move = value.Get<Vector2>();
    }
    void OnBoost(InputValue value) {
        boost = value.Get<float>();
    }

    void OnSpawn(InputValue value) {
        // Respawn only fires once the input passes 0.8, not on a light press.
        if (value.Get<float>() >= 0.8f) {
            Respawn();
        }
    }
}
