// Stand-in for Unity's scene, event, UI and event-system modules: only the members that are called.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;

        // The stand-in's own: the code that builds a scene, as its scene file would.
        public static void AddScene(string sceneName, Action build) => scenes[sceneName] = build;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Unlike Unity, which loads the scene in the next frame, this removes the old objects and
        /// builds the new ones within the call.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' is not in the build: nothing loaded.");
                return;
            }
            foreach (var obj in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToArray())
            {
                PlayerLoop.Kill(obj);
            }
            Time.timeSinceLevelLoad = 0f;
            active.name = sceneName;
            build();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public class PointerEventData { }
}
