// Stand-in for the Unity engine's physics, sound, effects, rendering, UI, scenes, events and input,
// which can't be had here. No physics engine, audio, renderer or device: components keep their
// values, and what a player would see or hear is printed, one line each.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None, FreezeRotation }

    /// <summary>
    /// No gravity and no collisions: the frame loop moves the object by velocity * deltaTime.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) {
            velocity += force * (1 / mass);
        }
    }

    /// <summary>
    /// Keeps its settings only; nothing pulls.
    /// </summary>
    public class SpringJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor;
        public bool autoConfigureConnectedAnchor = true, enableCollision;
        public float spring;
    }

    public class Collider : Component { }

    public class Collision { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Print("plays " + clip?.name);
        }
        public void Stop() {
            isPlaying = false;
            Print("stops");
        }
    }

    public class ParticleSystem : Component
    {
        float speedMultiplier, rateMultiplier;

        // The modules are handles: writes through them change this system.
        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        public void Play() {
            Print("particles play");
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public float startSpeedMultiplier {
                get { return system.speedMultiplier; }
                set { system.speedMultiplier = value; }
            }
        }
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTimeMultiplier {
                get { return system.rateMultiplier; }
                set { system.rateMultiplier = value; }
            }
        }
    }

    public class Animator : Component
    {
        public void SetTrigger(string name) {
            Print("trigger " + name);
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color GetColor(string name) {
            return colors.GetValueOrDefault(name);
        }
        public void SetColor(string name, Color value) {
            colors[name] = value;
        }
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    /// <summary>
    /// Draws nothing; only whether it shows is kept.
    /// </summary>
    public class LineRenderer : Component
    {
        public bool enabled = true;

        public void SetPosition(int index, Vector3 position) { }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public void Select() {
            Print("selected");
        }
    }

    public class Slider : Component
    {
        public float value, maxValue;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene last asked for, which the host then builds; -1 before any.
        /// </summary>
        public static int loadedScene = -1;

        /// <summary>
        /// Ends every object of the current scene, its coroutines and what it printed.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) {
            foreach (GameObject go in Engine.objects.ToArray()) {
                Object.Destroy(go);
            }
            Engine.coroutines.Clear();
            Engine.printed.Clear();
            loadedScene = sceneBuildIndex;
            Engine.Print("scene " + sceneBuildIndex + " loads");
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call) {
            listeners += call;
        }
        public void Invoke() {
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : Component { }

    public class InputValue
    {
        object value;

        public InputValue(object value) {
            this.value = value;
        }

        public T Get<T>() {
            return (T)value;
        }
    }
}

namespace TMPro { }
