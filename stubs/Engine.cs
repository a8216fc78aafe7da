// A stand-in for Unity's API, only for running the game's scripts here; it is not Unity. It holds just
// the members that src/ and the example call, and Host, the frame loop that Unity runs natively.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's side of the scene: Unity loads scenes and runs frames natively; here a caller does.
/// </summary>
public static class Host
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    /// <summary>
    /// Drops the whole scene, as loading a new scene would.
    /// </summary>
    public static void NewScene()
    {
        objects.Clear();
        awoken.Clear();
        started.Clear();
    }

    /// <summary>
    /// Runs one frame: Awake on new behaviours, Start on those not yet started, then Update.
    /// </summary>
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        // Awake runs here on the first frame after a behaviour is added or instantiated, unlike
        // Unity, which calls Awake at once when the object is active.
        foreach (var behaviour in Live().Where(awoken.Add))
        {
            Call(behaviour, "Awake");
        }
        foreach (var behaviour in Live().Where(b => b.enabled && started.Add(b)))
        {
            Call(behaviour, "Start");
        }
        foreach (var behaviour in Live().Where(started.Contains))
        {
            if (behaviour.enabled && objects.Contains(behaviour.gameObject) && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "Update");
            }
        }
    }

    static List<MonoBehaviour> Live()
    {
        return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
    }

    internal static void Call(MonoBehaviour behaviour, string message, object value = null)
    {
        var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var arguments = method?.GetParameters().Length == 1 ? new[] { value } : null;
        method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
    }

    internal static void Drop(GameObject gameObject)
    {
        objects.Remove(gameObject);
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Drop(gameObject.transform.GetChild(i).gameObject);
        }
    }
}

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static void Destroy(Object obj)
        {
            // Removes the object and its children at once and throws for anything but a
            // GameObject, unlike Unity, which also destroys components and waits until the end of
            // the frame.
            var gameObject = (GameObject)obj;
            gameObject.transform.SetParent(null);
            Host.Drop(gameObject);
        }

        /// <summary>
        /// Clones the original's GameObject, children included, under parent; returns the clone's
        /// counterpart of original.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var component = original as Component;
            var source = component?.gameObject ?? (GameObject)(Object)original;
            var copy = source.Clone(parent);
            return component == null ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf(component)];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            // Transform is not in components, so GetComponent<Transform>() gives null here, unlike
            // Unity.
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Calls the method of that name, private or public, on each of this object's MonoBehaviours.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                // A missing method is skipped silently, unlike Unity, whose SendMessage logs an
                // error by default when nothing receives it.
                Host.Call(behaviour, methodName, value);
            }
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name) { active = active };
            copy.transform.position = transform.position;
            copy.transform.SetParent(parent);
            foreach (var component in components)
            {
                copy.components.Add(component.CloneTo(copy));
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Clone(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// The object itself first, then its children depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).GetComponentInChildren<T>();
            }
            return found;
        }

        internal Component CloneTo(GameObject copy)
        {
            // MemberwiseClone copies references as they are, so a clone's fields still point into
            // the original's hierarchy, unlike Unity, which remaps them to the copy.
            var component = (Component)MemberwiseClone();
            component.gameObject = copy;
            return component;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// position is world space and does not follow a parent that moves, unlike Unity's.
        /// </summary>
        public Vector3 position;
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, unlike Unity, whose Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;

        public static float Sin(float f) => (float)System.Math.Sin(f);

        public static float Cos(float f) => (float)System.Math.Cos(f);

        public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
    }

    /// <summary>
    /// Keeps the pending triggers, oldest first, and the start time; each SetTrigger prints what a
    /// player would see animate.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public float normalizedTime;
        public readonly List<string> triggers = new List<string>();

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public void SetTrigger(string trigger)
        {
            // Triggers stay listed until reset, unlike Unity, where a transition consumes them.
            triggers.Remove(trigger);
            triggers.Add(trigger);
            System.Console.WriteLine($"{gameObject.name}: {trigger}");
        }

        public void ResetTrigger(string trigger)
        {
            triggers.Remove(trigger);
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            System.Console.WriteLine($"{gameObject.name}: plays");
        }

        public void PlayDelayed(float delay)
        {
            isPlaying = true;
            System.Console.WriteLine($"{gameObject.name}: plays in {delay} s");
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
    }

    /// <summary>
    /// Art is a blank placeholder: a sprite is only its name.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// An orthographic camera on a fixed screen of 1920 x 1080 pixels, 10 world units high.
    /// </summary>
    public class Camera : Behaviour
    {
        const float width = 1920, height = 1080, halfHeight = 5, halfWidth = halfHeight * width / height;

        /// <summary>
        /// First camera in the scene, unlike Unity, which looks for the MainCamera tag.
        /// </summary>
        public static Camera main => Host.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / width, position.y / height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var viewport = ScreenToViewportPoint(position);
            return transform.position + new Vector3((2 * viewport.x - 1) * halfWidth, (2 * viewport.y - 1) * halfHeight, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var from = transform.position;
            return new Vector3(((position.x - from.x) / halfWidth + 1) / 2 * width, ((position.y - from.y) / halfHeight + 1) / 2 * height, position.z - from.z);
        }
    }

    public static class Input
    {
        /// <summary>
        /// In screen pixels; set by the host.
        /// </summary>
        public static Vector3 mousePosition;
    }
}
