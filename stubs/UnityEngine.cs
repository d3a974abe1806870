// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts and the
// example call. Stubs.Engine runs the objects headless, frame by frame, in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Stubs;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies the object with its children and components, placed at the position before the
        /// copy's Awake; fields that point inside the original point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // The rotation argument is ignored: the copy keeps the original's angles, while Unity
            // applies the given rotation.
            GameObject copy = original.Copy(copies, original.transform.position, position);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (!(pair.Value is Component)) continue;
                foreach (FieldInfo field in pair.Value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(pair.Value) is Object target && copies.TryGetValue(target, out Object mapped))
                    {
                        field.SetValue(pair.Value, mapped);
                    }
                }
            }
            Engine.Wake(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects are accepted: a Component passed here throws an
            // InvalidCastException, while Unity removes just that component.
            Engine.destroyed.Add((GameObject)obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Searches MonoBehaviours alone, in the order they were attached, while Unity finds
            // any active object of the type.
            foreach (MonoBehaviour behaviour in Engine.behaviours)
            {
                if (behaviour is T found && behaviour.gameObject.activeInHierarchy) return found;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !asset && (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (Engine.loaded && component is MonoBehaviour behaviour && activeInHierarchy) Engine.Awake(behaviour);
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            // Includes inactive children, while Unity's call without includeInactive skips
            // components on inactive objects.
            foreach (GameObject item in Engine.Tree(this, false))
            {
                T found = item.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>SetActive(false) calls OnDisable below; activating wakes what never woke.</summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            if (!value && activeInHierarchy) Engine.Send(this, "OnDisable");
            activeSelf = value;
            // No OnEnable is sent on activation, unlike Unity.
            if (value && activeInHierarchy) Engine.Wake(this);
        }

        internal GameObject Copy(Dictionary<Object, Object> copies, Vector3 origin, Vector3 position)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.position = position + (transform.position - origin);
            copy.transform.eulerAngles = transform.eulerAngles;
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in components)
            {
                if (component is Transform) continue;
                Component clone = component.Clone();
                // MemberwiseClone is shallow: a list or array field stays shared between original
                // and copy, while Unity copies serialized collections.
                if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                copy.Attach(clone);
                copies[component] = clone;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Copy(copies, origin, position).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        /// <summary>What a player sees on it, for the engine's show.</summary>
        internal virtual string Shown { get { return null; } }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    /// <summary>World position only: a child keeps its position when its parent moves.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        /// <summary>
        /// A plain field: adding 180 twice leaves 360 here, while Unity's getter returns angles
        /// normalized to the 0 to 360 range.
        /// </summary>
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                else Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else Engine.roots.Add(gameObject);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield, then once a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
        }
    }

    public sealed class Coroutine
    {
        private readonly IEnumerator routine;
        private double resumeAt;
        internal readonly MonoBehaviour owner;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            if (done || Engine.now + 1e-6 < resumeAt) return;
            if (routine.Current is WWW www && !www.isDone) return;
            if (routine.Current is Coroutine inner && !inner.done) return;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            if (routine.Current is WaitForSeconds wait) resumeAt = Engine.now + wait.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return Distance(a, b) < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        /// <summary>Stops exactly on the target.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        internal override string Shown { get { return sprite == null ? null : "[" + sprite.name + "]"; } }
    }

    /// <summary>Keeps the clip that plays and the game time it started.</summary>
    public class Animation : Component
    {
        public string clip;
        public float startedAt;
        public bool isPlaying { get { return clip != null; } }

        public void Play(string animation)
        {
            if (clip == animation) return;
            PlayQueued(animation);
        }

        /// <summary>
        /// Replaces the clip at once, while Unity's PlayQueued waits for the playing animations to
        /// finish.
        /// </summary>
        public void PlayQueued(string animation)
        {
            clip = animation;
            startedAt = Time.time;
        }

        public void Stop()
        {
            clip = null;
        }
    }

    /// <summary>Nothing is drawn headless: a state played changes nothing.</summary>
    public class Animator : Component
    {
        public float speed = 1;

        public void Play(string stateName)
        {
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>Device stand-in: prints the clip it plays.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            // Math.Clamp throws when min exceeds max; Unity's Mathf.Clamp does not throw.
            return Math.Clamp(value, min, max);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    /// <summary>Device stand-in: prints the URL it is asked to open.</summary>
    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }
    }
}
