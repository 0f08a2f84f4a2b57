// Stand-in for Unity, not Unity: the player loop that the start drives one frame at a time, the
// input it sets, and the camera, raycast and assets that the scripts in src/ call (HOST.md items 1
// to 9). Nothing is drawn; there is no art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The host's part: the loaded scene, its frame and its reload. Not a Unity API.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static bool loadPending;
        static Action buildScene;
        static Button hovered;

        /// <summary>
        /// A prefab: an object outside the scene, that Find never returns and Instantiate clones.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        /// <summary>
        /// Drops whatever was loaded, builds the scene anew and keeps its builder for LoadScene.
        /// </summary>
        public static void Load(Action scene)
        {
            buildScene = scene;
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Input.SetMouseButton(false);
            Input.mouseScrollDelta = new Vector2(0, 0);
            Reload();
        }

        static void Reload()
        {
            foreach (GameObject o in objects)
                o.destroyed = true;
            objects.Clear();
            toDestroy.Clear();
            loadPending = false;
            hovered = null;
            buildScene();
        }

        public static void Frame()
        {
            SendPointerEvents();
            List<MonoBehaviour> waiting;
            while ((waiting = Behaviours().Where(b => !b.started).ToList()).Count > 0) {
                foreach (MonoBehaviour behaviour in waiting) {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started).ToList()) {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            }
            foreach (GameObject o in toDestroy.ToList())
                Remove(o);
            toDestroy.Clear();
            if (loadPending)
                Reload();
            Input.down = false;
            Input.mouseScrollDelta = new Vector2(0, 0);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled);
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
                Safely(behaviour.GetType().Name + "." + message, () => method.Invoke(behaviour, null));
        }

        // As in Unity, an exception from a script is written out and the frame goes on.
        static void Safely(string where, Action action)
        {
            try {
                action();
            }
            catch (Exception e) {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Console.Error.WriteLine(where + ": " + cause.GetType().Name + ": " + cause.Message);
            }
        }

        static void Remove(GameObject o)
        {
            foreach (Transform child in o.transform.children.ToList())
                Remove(child.gameObject);
            o.destroyed = true;
            o.transform.parent = null;
            objects.Remove(o);
        }

        /// <summary>
        /// The event system: the top-most Button under the mouse gets enter and exit, and a click.
        /// </summary>
        static void SendPointerEvents()
        {
            Button top = null;
            foreach (Transform t in DrawOrder(objects.Where(o => o.transform.parent == null).Select(o => o.transform))) {
                Button button = t.GetComponent<Button>();
                Image image = button ? button.image : null;
                if (button && button.enabled && image && image.enabled && !Blocked(t)
                    && Math.Abs(Input.mousePosition.x - t.position.x) <= image.size.x / 2
                    && Math.Abs(Input.mousePosition.y - t.position.y) <= image.size.y / 2)
                    top = button;
            }
            if (top != hovered) {
                if (hovered && hovered.GetComponent<EventTrigger>())
                    Safely(hovered.name, hovered.GetComponent<EventTrigger>().pointerExit.Invoke);
                hovered = top;
                if (top && top.GetComponent<EventTrigger>())
                    Safely(top.name, top.GetComponent<EventTrigger>().pointerEnter.Invoke);
            }
            if (top && Input.down)
                Safely(top.name, top.onClick.Invoke);
        }

        static IEnumerable<Transform> DrawOrder(IEnumerable<Transform> transforms)
        {
            foreach (Transform t in transforms.Where(t => t.gameObject.active).ToList()) {
                yield return t;
                foreach (Transform child in DrawOrder(t.children))
                    yield return child;
            }
        }

        static bool Blocked(Transform t)
        {
            for (; t != null; t = t.parent) {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group && !group.blocksRaycasts)
                    return true;
            }
            return false;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        internal static bool held, down;

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        /// <summary>
        /// The start's left button; a press counts as down for its first frame.
        /// </summary>
        public static void SetMouseButton(bool pressed)
        {
            down = pressed && !held;
            held = pressed;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 60; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// There is no art: a blank placeholder of the type asked, the same one for the same path.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            if (!loaded.ContainsKey(key)) {
                loaded[key] = (Object)Activator.CreateInstance(systemTypeInstance, true);
                loaded[key].name = path;
            }
            return loaded[key];
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[1];

        public Material[] materials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value; }
        }
    }

    /// <summary>
    /// A square footprint on the board, size world units a side, that Physics.Raycast can hit.
    /// </summary>
    public class Collider : Component
    {
        public float size = 1;
    }

    /// <summary>
    /// Looks straight down: a screen pixel is a board point, cam.y / 1000 world units apart.
    /// </summary>
    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 cam = transform.position;
            float k = cam.y / 1000;
            return new Ray(new Vector3(cam.x + (pos.x - Screen.width / 2f) * k, cam.y, cam.z + (pos.y - Screen.height / 2f) * k));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = cam.y / 1000;
            return new Vector3(Screen.width / 2f + (position.x - cam.x) / k, Screen.height / 2f + (position.z - cam.z) / k, 0);
        }
    }

    /// <summary>
    /// Straight down from its origin.
    /// </summary>
    public struct Ray
    {
        public Ray(Vector3 origin)
        {
            this.origin = origin;
        }

        public Vector3 origin { get; private set; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The highest collider whose footprint holds the point under the ray.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
                Collider collider = o.GetComponent<Collider>();
                Vector3 p = o.transform.position;
                if (collider && Math.Abs(p.x - ray.origin.x) <= collider.size / 2 && Math.Abs(p.z - ray.origin.z) <= collider.size / 2
                    && (hitInfo.transform == null || p.y > hitInfo.transform.position.y))
                    hitInfo.transform = o.transform;
            }
            return hitInfo.transform != null;
        }
    }
}
