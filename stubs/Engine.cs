// Stand-in for the Unity player loop: holds the scene, calls the scripts' messages (Awake, Start,
// OnDisable, OnDestroy, OnApplicationPause, the tap), steps coroutines once a frame in game time and
// finds, taps and shows objects for the host.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Stubs
{
    public static class Engine
    {
        /// <summary>
        /// Each step advances game time by a fixed 0.02 seconds, while Unity's frame time varies
        /// with the device.
        /// </summary>
        public const float Frame = 0.02f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static bool loaded;
        internal static double now;

        /// <summary>Empties the scene, for a new one.</summary>
        public static void Reset()
        {
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyed.Clear();
            loaded = false;
            now = Time.time = 0;
            Time.deltaTime = Frame;
        }

        /// <summary>A prefab: it stays out of the scene and runs nothing of its own.</summary>
        public static GameObject Asset(GameObject prefab)
        {
            prefab.asset = true;
            return prefab;
        }

        /// <summary>Scene start: Awake on every active component, then Start, in the order added.</summary>
        public static void Load()
        {
            // No OnEnable is sent here or anywhere in this stub, unlike Unity, which calls it
            // between Awake and Start.
            loaded = true;
            foreach (GameObject root in roots.ToArray())
            {
                Wake(root);
            }
            StartPending();
        }

        internal static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly)
        {
            if (activeOnly && !root.activeInHierarchy) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject item in Tree(child.gameObject, activeOnly))
                {
                    yield return item;
                }
            }
        }

        internal static void Wake(GameObject root)
        {
            if (!loaded) return;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy && InTree(behaviour.gameObject, root)) Awake(behaviour);
            }
        }

        private static bool InTree(GameObject item, GameObject root)
        {
            for (Transform transform = item.transform; transform != null; transform = transform.parent)
            {
                if (transform == root.transform) return true;
            }
            return false;
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.awoken && !behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        private static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>Sends a message to the awoken components of the active objects from root down.</summary>
        internal static void Send(GameObject root, string message, params object[] arguments)
        {
            foreach (GameObject item in Tree(root, true))
            {
                foreach (Component component in item.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.awoken) Call(behaviour, message, arguments);
                }
            }
        }

        /// <summary>One frame: Start, the coroutines, then what was destroyed during it.</summary>
        public static void Step()
        {
            // A step calls no Update or LateUpdate, unlike Unity's frame; only Start, coroutines
            // and destruction run.
            now += Frame;
            Time.time = (float)now;
            Time.deltaTime = Frame;
            StartPending();
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy) coroutine.done = true;
                coroutine.Step();
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
            foreach (GameObject item in destroyed.ToArray())
            {
                if (item.activeInHierarchy) Send(item, "OnDisable");
                foreach (GameObject part in Tree(item, false))
                {
                    foreach (Component component in part.components)
                    {
                        if (component is MonoBehaviour behaviour && behaviour.awoken) Call(behaviour, "OnDestroy");
                        if (component is MonoBehaviour gone) behaviours.Remove(gone);
                    }
                }
                item.transform.parent = null;
                roots.Remove(item);
            }
            destroyed.Clear();
        }

        public static void Wait(float seconds)
        {
            for (double end = now + seconds - 1e-6; now < end;)
            {
                Step();
            }
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (GameObject root in roots.ToArray())
            {
                Send(root, "OnApplicationPause", paused);
            }
        }

        private static string Path(GameObject item)
        {
            return item.transform.parent == null ? item.name : Path(item.transform.parent.gameObject) + "/" + item.name;
        }

        /// <summary>The first active object whose name or path is given.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject item in Tree(root, true))
                {
                    string path = Path(item);
                    if (path == name || path.EndsWith("/" + name)) return item;
                }
            }
            return null;
        }

        /// <summary>A finger's tap: the object gets its tap message.</summary>
        public static bool Tap(string name)
        {
            GameObject item = Find(name);
            if (item == null) return false;
            foreach (Component component in item.components.ToArray())
            {
                // Any named active object gets the message with no collider, pointer or press
                // needed, unlike Unity, where the release must fall on the collider that was
                // pressed.
                if (component is MonoBehaviour behaviour && behaviour.awoken) Call(behaviour, "OnMouseUpAsButton");
            }
            return true;
        }

        /// <summary>Each active object with what a player sees on it.</summary>
        public static void Show()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject item in Tree(root, true))
                {
                    List<string> shown = new List<string>();
                    foreach (Component component in item.components)
                    {
                        if (!string.IsNullOrEmpty(component.Shown)) shown.Add(component.Shown.Replace("\n", " "));
                    }
                    if (shown.Count > 0) Console.WriteLine(Path(item) + ": " + string.Join(", ", shown));
                }
            }
        }
    }
}
