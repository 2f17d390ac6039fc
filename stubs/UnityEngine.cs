// Stand-in for the Unity engine: not Unity, only the members that the scripts, the example and the tests
// call. PlayerLoop.RunFrame and SceneManager.AddScene are its own: a host plays the engine's part with them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        // A copied field that pointed into the original points at the copy's own object.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            // Unlike Unity, the copy keeps the original's name without "(Clone)", each component
            // is copied shallowly by MemberwiseClone, private fields and shared lists included,
            // and Awake and OnEnable wait for the next frame instead of running inside
            // Instantiate.
            var copy = Copy(original, parent, copies);
            copy.transform.position = position;
            foreach (var component in copies.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Members))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var own))
                        {
                            field.SetValue(component, own);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        // Done at the end of the frame.
        public static void Destroy(GameObject obj) => PlayerLoop.doomed.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => SceneManager.kept.Add(target);

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return SceneManager.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // The behaviours get OnEnable or OnDisable at the start of the next frame.
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unity calls Awake and OnEnable inside AddComponent on an active object; here the new
        /// behaviour gets them at the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform newTransform)
            {
                components.Remove(transform);
                transform = newTransform;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            // A method that no behaviour declares is ignored here, where Unity logs a no-receiver
            // error.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                PlayerLoop.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledNow, started;
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity calls Awake and OnEnable on a ScriptableObject it creates; this only constructs
        /// it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    // The engine's frame: the host calls RunFrame once a frame.
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> doomed = new List<GameObject>();

        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            // One list for the frame: what is made during it is enabled next frame, and the filters
            // below are read as each behaviour is reached.
            var behaviours = SceneManager.objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var behaviour in behaviours)
            {
                bool active = behaviour.gameObject.activeInHierarchy;
                if (active && !behaviour.enabledNow)
                {
                    if (!behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Call(behaviour, "Awake");
                    }
                    behaviour.enabledNow = true;
                    Call(behaviour, "OnEnable");
                }
                else if (!active && behaviour.enabledNow)
                {
                    Disable(behaviour);
                }
            }
            foreach (var behaviour in behaviours.Where(b => b.enabledNow && !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate runs exactly once each frame here, even at a time scale of 0, where
            // Unity runs it on a fixed step, zero or several times a frame.
            foreach (var message in new[] { "FixedUpdate", "Update", "LateUpdate" })
            {
                foreach (var behaviour in behaviours.Where(b => b.enabledNow && b.started))
                {
                    Call(behaviour, message);
                }
            }
            foreach (var obj in doomed.ToArray())
            {
                Kill(obj);
            }
            doomed.Clear();
        }

        static void Disable(MonoBehaviour behaviour)
        {
            behaviour.enabledNow = false;
            Call(behaviour, "OnDisable");
        }

        internal static void Kill(GameObject obj)
        {
            foreach (var child in obj.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            foreach (var behaviour in obj.components.OfType<MonoBehaviour>().Where(b => b.enabledNow))
            {
                Disable(behaviour);
            }
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            obj.transform.parent = null;
            SceneManager.objects.Remove(obj);
        }

        // As Unity: declared on the class or a base class, of any access; an exception is logged.
        internal static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, Object.Members);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogError(exception);
                    }
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float timeSinceLevelLoad;
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        // Raised by Quit, so that the host can end.
        public static event Action quitting;

        /// <summary>
        /// Unlike Unity, which ends the player, Quit only raises quitting and returns.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    // Blank placeholders: a name and no art.
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        // Every clip played, for the host to show.
        public static readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Collider : Component { }

    public class Collider2D : Component { }

    public class Collision { }

    public class Collision2D { }

    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }

    public class SpaceAttribute : PropertyAttribute { }

    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }

    public class TextAreaAttribute : PropertyAttribute { }

    public class SerializeField : Attribute { }
}
