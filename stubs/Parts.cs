// Stand-in for the Unity engine's UI, scenes, events and input, which can't be had here.
using System;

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
        // The scene last asked for, which the host then builds; -1 before any.
        public static int loadedScene = -1;

        // Ends every object of the current scene, its coroutines and what it printed.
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
