// Stand-in for the Unity engine, which can't be had here: objects, components, transforms, messages,
// the frame loop that the host drives (Engine), maths, and the components the scripts use. No physics
// engine, renderer, audio or device: components keep their values, and what a player would see or hear
// is printed, one line each, and kept in Engine.printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object compares equal to null, as in the engine.
    public static bool operator ==(Object a, Object b) => a is null ? b is null || b.destroyed : b is null ? a.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Destruction happens at once here, detaching and marking the object and its children; Unity
    /// destroys after the current Update loop, so there the object still compares unequal to null
    /// until then.
    /// </summary>
    public static void Destroy(Object obj) {
        if (obj is GameObject go && go != null) {
            foreach (Transform child in go.transform.children.ToArray()) {
                Destroy(child.gameObject);
            }
            go.transform.parent = null;
            Engine.objects.Remove(go);
            go.components.ForEach(c => c.destroyed = true);
            go.destroyed = true;
        }
        else if (obj is Component c && c != null) {
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }
    }

    // Copies the object with its children and components: references inside it point at the copies,
    // and lists and arrays are copied, not shared.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
        var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        foreach (Transform t in original.GetComponentsInChildren<Transform>()) {
            copies[t.gameObject] = t.gameObject.MemberwiseClone();
            t.gameObject.components.ForEach(c => copies[c] = c.MemberwiseClone());
        }
        foreach (Object copy in copies.Values) {
            for (Type type = copy.GetType(); type != null; type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(Engine.fields)) {
                    field.SetValue(copy, Copy(field.GetValue(copy), copies));
                }
            }
            // Awake and Start wait for the next Engine.Frame here, whereas Unity calls Awake
            // inside Instantiate when the copy is active.
            if (copy is MonoBehaviour script) {
                script.awoken = script.started = false;
            }
            if (copy is GameObject go) {
                Engine.objects.Add(go);
            }
        }
        Transform root = ((GameObject)copies[original]).transform;
        root.parent = null;
        root.localPosition = position;
        root.localRotation = rotation;
        return root.gameObject;
    }

    static object Copy(object value, Dictionary<object, object> copies) {
        if (value != null && copies.TryGetValue(value, out object copy)) {
            return copy;
        }
        if (value is Array array) {
            array = (Array)array.Clone();
            for (int i = 0; i < array.Length; i++) {
                array.SetValue(Copy(array.GetValue(i), copies), i);
            }
            return array;
        }
        if (value is IList list && value.GetType().IsGenericType) {
            IList newList = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) {
                newList.Add(Copy(item, copies));
            }
            return newList;
        }
        return value;
    }

    public static T FindObjectOfType<T>() => Engine.Active().OfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    /// <summary>
    /// Any string is taken as a tag here, while Unity throws for a tag that is not defined.
    /// </summary>
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    bool active = true;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    // As the engine's serializer does, fills public and [SerializeField] arrays, lists and UnityEvents
    // that hold nothing.
    public T AddComponent<T>() where T : Component, new() {
        // No Awake is called here; it waits for the next Engine.Frame, whereas Unity calls Awake
        // inside AddComponent on an active object.
        T component = new T { gameObject = this };
        for (Type type = typeof(T); type != typeof(Component); type = type.BaseType) {
            foreach (FieldInfo field in type.GetFields(Engine.fields | BindingFlags.DeclaredOnly)) {
                Type t = field.FieldType;
                bool empty = t.IsArray || t == typeof(Events.UnityEvent) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                if (empty && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null) {
                    field.SetValue(component, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
                }
            }
        }
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInParent<T>() => GetComponent<T>() ?? (transform.parent is null ? default : transform.parent.GetComponentInParent<T>());
    public T[] GetComponentsInChildren<T>() => GetComponents<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();

    // Calls the method of that name on this object's scripts, private ones too, passing the value where
    // the method takes one.
    public void SendMessage(string methodName, object value = null) {
        // A method name that no script has is skipped silently here; Unity's SendMessage by
        // default logs an error when nothing receives it.
        foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) {
            Engine.Call(script, methodName, value);
        }
    }
    public void BroadcastMessage(string methodName, object value = null) {
        foreach (Transform t in GetComponentsInChildren<Transform>()) {
            t.gameObject.SendMessage(methodName, value);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    internal void Print(string text) => Engine.Print(gameObject.name + ": " + text);
}

// Position and rotation, with no scale. Setting the parent keeps the world pose.
public class Transform : Component
{
    Transform _parent;
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent {
        get { return _parent; }
        set {
            Vector3 p = position;
            Quaternion r = rotation;
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
            position = p;
            rotation = r;
        }
    }
    public Vector3 position {
        get { return _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition; }
        set { localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
        get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
        set { localRotation = _parent is null ? value : _parent.rotation.inverse * value; }
    }
    // Turns the shortest way from facing +z to facing that way.
    public Vector3 forward {
        // Unity's forward setter uses Quaternion.LookRotation, which keeps the world up; this one
        // takes the shortest turn, so the roll can differ.
        set {
            value.Normalize();
            Vector3 axis = value.z < -0.9999f ? Vector3.up : new Vector3(-value.y, value.x, 0);
            rotation = Quaternion.AngleAxis(MathF.Acos(Math.Clamp(value.z, -1, 1)) * 180 / MathF.PI, axis);
        }
    }

    public Vector3 InverseTransformPoint(Vector3 point) => rotation.inverse * (point - position);
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

// The host's side of the stand-in: it runs the frame loop and keeps what was printed.
public static class Engine
{
    internal const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static List<GameObject> objects = new();
    internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> coroutines = new();
    public static List<string> printed = new();

    // Awake for new scripts of active objects, then Start, Rigidbody motion, Update, coroutines whose
    // wait is over, and LateUpdate.
    public static void Frame(float deltaTime = 1f / 60) {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Each(Active().OfType<MonoBehaviour>().ToArray(), "Awake");
        Each(Active().OfType<MonoBehaviour>().ToArray(), "Start");
        // Rigidbodies move once per rendered frame by deltaTime here; Unity moves them in fixed
        // physics steps, with FixedUpdate between them.
        foreach (Rigidbody body in Active().OfType<Rigidbody>()) {
            body.transform.position += body.velocity * deltaTime;
        }
        MonoBehaviour[] scripts = Active().OfType<MonoBehaviour>().ToArray();
        Each(scripts, "Update");
        foreach (var coroutine in coroutines.ToArray()) {
            if (Time.time >= coroutine.at && coroutines.Remove(coroutine) && coroutine.owner != null) {
                Resume(coroutine.owner, coroutine.routine);
            }
        }
        Each(scripts, "LateUpdate");
    }

    public static void Run(float seconds, float deltaTime = 1f / 60) {
        for (int i = (int)MathF.Round(seconds / deltaTime); i > 0; i--) {
            Frame(deltaTime);
        }
    }

    internal static Component[] Active() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray();

    // Each script is woken once and started once, before its first Update.
    static void Each(MonoBehaviour[] scripts, string methodName) {
        foreach (MonoBehaviour script in scripts) {
            if (script == null || !script.gameObject.activeInHierarchy) {
                continue;
            }
            if (!script.awoken) {
                script.awoken = true;
                Call(script, "Awake");
            }
            if (methodName != "Awake" && !script.started) {
                script.started = true;
                Call(script, "Start");
            }
            if (methodName != "Awake" && methodName != "Start") {
                Call(script, methodName);
            }
        }
    }

    internal static void Call(MonoBehaviour script, string methodName, object value = null) {
        MethodInfo method = script.GetType().GetMethod(methodName, fields);
        object[] args = method?.GetParameters().Length == 1 ? new[] { value } : null;
        method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
        if (routine.MoveNext()) {
            coroutines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }

    internal static void Print(string line) {
        printed.Add(line);
        Console.WriteLine(line);
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Debug
{
    public static void Log(object message) => Engine.Print(message.ToString());
}

public static class Application
{
    /// <summary>
    /// Only prints here; Unity's Application.Quit closes the player and does nothing in the editor.
    /// </summary>
    public static void Quit() => Engine.Print("application quits");
}

public class SerializeField : Attribute { }

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 right => new Vector2(1, 0);
    // A zero vector stays zero.
    public Vector2 normalized => x == 0 && y == 0 ? this : new Vector2(x / MathF.Sqrt(x * x + y * y), y / MathF.Sqrt(x * x + y * y));

    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    internal N.Vector3 n => new N.Vector3(x, y, z);
    internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

    // A zero vector stays zero.
    public void Normalize() => this = n == N.Vector3.Zero ? this : From(N.Vector3.Normalize(n));

    public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
    public static Vector3 operator *(Vector3 v, float d) => From(v.n * d);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
    N.Quaternion q;

    Quaternion(N.Quaternion q) => this.q = q;

    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
    internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(q));

    // Degrees; a zero axis gives no rotation.
    public static Quaternion AngleAxis(float angle, Vector3 axis) {
        axis.Normalize();
        return axis.n == N.Vector3.Zero ? identity : new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.n, angle * MathF.PI / 180));
    }
    // Degrees, turned about z, then x, then y, as the engine does.
    public static Quaternion Euler(Vector3 e) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * MathF.PI / 180, e.x * MathF.PI / 180, e.z * MathF.PI / 180));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
    public static Vector3 operator *(Quaternion rotation, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, rotation.q));
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b) => (this.r, this.g, this.b, a) = (r, g, b, 1);
}

public enum RigidbodyConstraints { None, FreezeRotation }

// No gravity and no collisions: the frame loop moves the object by velocity * deltaTime.
public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1;
    public RigidbodyConstraints constraints;

    /// <summary>
    /// The whole force goes into velocity at once, divided by mass, as with Unity's
    /// ForceMode.Impulse; Unity's default ForceMode.Force also scales it by the physics time step.
    /// </summary>
    public void AddForce(Vector3 force) => velocity += force * (1 / mass);
}

// Keeps its settings only; nothing pulls.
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
    public void Play() => Print("particles play");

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
    public void SetTrigger(string name) => Print("trigger " + name);
}

public class Material : Object
{
    Dictionary<string, Color> colors = new();

    public Color GetColor(string name) => colors.GetValueOrDefault(name);
    public void SetColor(string name, Color value) => colors[name] = value;
}

public class MeshRenderer : Component
{
    public Material material;
}

public class SpriteRenderer : Component
{
    public Color color;
}

// Draws nothing; only whether it shows is kept.
public class LineRenderer : Component
{
    public bool enabled = true;

    public void SetPosition(int index, Vector3 position) { }
}
