// Stand-in for Unity, not Unity: the UI parts, events and scene loading that the scripts in src/
// and the start use (HOST.md items 6 and 9). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        /// <summary>
        /// The pixels round its position that take the mouse.
        /// </summary>
        public Vector2 size;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
    }

    public class Button : Behaviour
    {
        public SpriteState spriteState;
        public UnityEvent onClick = new UnityEvent();

        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Calls its listeners when the mouse enters or leaves the Button beside it.
    /// </summary>
    public class EventTrigger : Behaviour
    {
        public UnityEvent pointerEnter = new UnityEvent();
        public UnityEvent pointerExit = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
                call();
        }

        // A listener on a part of a cloned prefab calls the clone's part.
        internal UnityEvent Copy(Func<object, object> map)
        {
            UnityEvent copy = new UnityEvent();
            foreach (UnityAction call in listeners)
                copy.listeners.Add(call.Target == null ? call : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map(call.Target), call.Method));
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get { return 0; } }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The one scene, built again at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.loadPending = true;
        }

        public static Scene GetActiveScene()
        {
            return new Scene();
        }
    }
}
