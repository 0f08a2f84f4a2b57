// Stand-in for Unity, not Unity: the scene's objects, their components and transforms, as far as
// the scripts in src/ call them, and the cloning that Instantiate does (HOST.md items 1, 2 and 10).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // False once the object is gone; an object marked by Destroy lives to the end of the frame.
        internal virtual bool Alive { get { return true; } }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && obj.Alive;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        /// <summary>
        /// Clones a prefab given as a GameObject or as one of its components, and returns the
        /// clone's counterpart of what was given.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            Component component = original as Component;
            GameObject source = component ? component.gameObject : original as GameObject;
            GameObject clone = source.Clone();
            clone.transform.parent = parent;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (component)
                return clone.components[source.components.IndexOf(component)] as T;
            return clone as T;
        }

        /// <summary>
        /// Only a GameObject is queued; a component passed here is ignored, while Unity would
        /// remove that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject)
                Engine.toDestroy.Add(gameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
                Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal override bool Alive { get { return !destroyed; } }

        /// <summary>
        /// An active object of the loaded scene by name, also one that Destroy marked this frame.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable runs, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// No Awake or OnEnable runs here, unlike Unity, which calls them before AddComponent
        /// returns. A script's first call is Start, in the next Engine.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Unity's copy of a prefab: each component anew with its serialized fields, every List its
        /// own copy, and references to the prefab's own parts pointed at the clone's.
        /// </summary>
        internal GameObject Clone()
        {
            GameObject clone = new GameObject(name + "(Clone)");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            map[this] = clone;
            map[transform] = clone.transform;
            // Only the object's own components are copied, not its child objects, whereas Unity's
            // Instantiate clones the whole hierarchy.
            foreach (Component component in components.Where(c => !(c is Transform))) {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Component component in components.Where(c => !(c is Transform))) {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                            field.SetValue(map[component], CopyValue(field.GetValue(component), map));
                    }
                }
            }
            clone.active = active;
            clone.transform.localScale = transform.localScale;
            return clone;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value != null && map.TryGetValue(value, out mapped))
                return mapped;
            UnityEvent unityEvent = value as UnityEvent;
            if (unityEvent != null)
                return unityEvent.Copy(target => map.TryGetValue(target, out mapped) ? mapped : target);
            if (value is IList && value.GetType().IsGenericType)
                return Activator.CreateInstance(value.GetType(), value);
            return value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override bool Alive { get { return gameObject; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// A plain world position: moving a parent leaves its children in place, while in Unity
        /// they move with it.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Offsets by the parent's position only, ignoring the parent's rotation and scale, which
        /// Unity applies.
        /// </summary>
        public Vector3 localPosition
        {
            get { return parent == null ? position : position - parent.position; }
            set { position = parent == null ? value : parent.position + value; }
        }

        /// <summary>
        /// Simply the world rotation; Unity composes it with the parent's rotation.
        /// </summary>
        public Quaternion localRotation { get { return rotation; } set { rotation = value; } }

        /// <summary>
        /// Moves along world axes; Unity's Translate(x, y, z) moves along the object's own rotated
        /// axes by default.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            position += new Vector3(x, y, z);
        }

        /// <summary>
        /// Draws this object last among its siblings, on top of them for the UI.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parent != null) {
                parent.children.Remove(this);
                parent.children.Add(this);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
