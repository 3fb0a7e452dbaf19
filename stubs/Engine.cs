// Stand-in for the Unity engine, which can't be had here: objects, components, transforms, messages
// and the frame loop that the host drives (Engine). It renders and plays nothing; what a player would
// see or hear is printed, one line each, and kept in Engine.printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) {
            return a is null ? b is null || b.destroyed : b is null ? a.destroyed : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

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

        /// <summary>
        /// Copies the object with its children and components. References inside the copy point at
        /// the copies, and lists and arrays are copied, not shared.
        /// </summary>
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
                if (copy is MonoBehaviour script) {
                    script.awoken = script.started = false;
                }
                if (copy is GameObject go) {
                    Engine.objects.Add(go);
                }
            }
            GameObject root = (GameObject)copies[original];
            root.transform.parent = null;
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            return root;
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

        public static T FindObjectOfType<T>() where T : Object {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            active = value;
        }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// As the engine's serializer does, fills the public and [SerializeField] arrays, lists and
        /// UnityEvents that hold nothing.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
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

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }
        public T[] GetComponents<T>() {
            return components.OfType<T>().ToArray();
        }
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t is not null; t = t.parent) {
                T component = t.gameObject.GetComponent<T>();
                if (component is not null) {
                    return component;
                }
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>() {
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// Calls the method of that name on this object's scripts, private ones too, passing the value
        /// where the method takes one.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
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

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
        public T[] GetComponents<T>() {
            return gameObject.GetComponents<T>();
        }
        public T GetComponentInParent<T>() {
            return gameObject.GetComponentInParent<T>();
        }
        public T[] GetComponentsInChildren<T>() {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal void Print(string text) {
            Engine.Print(gameObject.name + ": " + text);
        }
    }

    /// <summary>
    /// Position and rotation; no scale. Setting the parent keeps the world pose.
    /// </summary>
    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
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
        /// <summary>
        /// Turns the object the shortest way from facing +z to facing the given direction.
        /// </summary>
        public Vector3 forward {
            set {
                Vector3 f = value;
                f.Normalize();
                Vector3 axis = new Vector3(-f.y, f.x, 0);
                if (f.z < -0.9999f) {
                    axis = Vector3.up;
                }
                rotation = Quaternion.AngleAxis(MathF.Acos(Math.Clamp(f.z, -1, 1)) * 180 / MathF.PI, axis);
            }
        }

        public Vector3 InverseTransformPoint(Vector3 point) {
            return rotation.inverse * (point - position);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) {
            Engine.Resume(this, routine);
        }
    }

    /// <summary>
    /// The host's side of the stand-in: it runs the frame loop and keeps what was printed.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        public static List<string> printed = new List<string>();

        /// <summary>
        /// One frame: Awake for scripts of active objects that are new, then Start, Rigidbody motion,
        /// Update, coroutines whose wait is over, and LateUpdate.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60) {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour script in Scripts()) {
                Wake(script);
            }
            foreach (MonoBehaviour script in Scripts()) {
                Wake(script);
                if (Live(script) && !script.started) {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            foreach (Rigidbody body in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).ToArray()) {
                body.transform.position += body.velocity * deltaTime;
            }
            MonoBehaviour[] scripts = Scripts();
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

        static MonoBehaviour[] Scripts() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
        }
        static bool Live(MonoBehaviour script) {
            return script != null && script.gameObject.activeInHierarchy;
        }
        static void Wake(MonoBehaviour script) {
            if (Live(script) && !script.awoken) {
                script.awoken = true;
                Call(script, "Awake");
            }
        }
        static void Each(MonoBehaviour[] scripts, string methodName) {
            foreach (MonoBehaviour script in scripts) {
                if (Live(script)) {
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

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Debug
    {
        public static void Log(object message) {
            Engine.Print(message.ToString());
        }
    }

    public static class Application
    {
        public static void Quit() {
            Engine.Print("application quits");
        }
    }

    public class SerializeField : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
