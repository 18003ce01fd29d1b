// Stand-in for the Unity engine (not rebuilt): the object model the game's scripts use.
// Objects, GameObjects with their components and a transform hierarchy, and Unity's lifecycle
// (Awake, OnEnable, OnDisable, OnDestroy) as GameObjects are made active, inactive or destroyed.
// EngineHost runs the frame loop. Only the members the scripts call are here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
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
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            // The object goes at once, with OnDisable and OnDestroy called now, as Unity's
            // DestroyImmediate would do. Unity's Destroy waits until the end of the frame. A
            // Transform is silently left alone here, where Unity logs an error.
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c && !(c is Transform))
                c.gameObject.RemoveComponent(c, c.gameObject.activeInHierarchy);
        }

        /// <summary>Marks the root of the object's hierarchy to survive SceneManager.LoadScene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
                go = c.gameObject;
            if (!go)
                return;
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            go.keepOnLoad = true;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = original.Clone(parent);
            clone.name = original.name + "(Clone)";
            // The rotation argument is dropped, unlike Unity.
            clone.transform.position = position;
            return clone;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                        return c;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        private bool m_Active = true;

        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy)
                Propagate(!was);
        }

        private void Propagate(bool on)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed)
                {
                    if (on)
                        EngineHost.Enable(b);
                    else
                        EngineHost.Disable(b);
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.m_Active)
                    child.gameObject.Propagate(on);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is UI.Graphic)
                UseRectTransform();
            Attach(c);
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy)
                EngineHost.Enable(b);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        // As in Unity, a UI graphic's object carries a RectTransform in place of its Transform.
        private void UseRectTransform()
        {
            if (transform is RectTransform)
                return;
            Transform old = transform;
            RectTransform rect = new RectTransform();
            rect.gameObject = this;
            rect.position = old.position;
            rect.localScale = old.localScale;
            foreach (Transform child in old.children.ToArray())
                child.parent = rect;
            rect.parent = old.parent;
            old.parent = null;
            components[components.IndexOf(old)] = rect;
            transform = rect;
        }

        internal void RemoveComponent(Component c, bool wasActive)
        {
            if (c is Behaviour b)
            {
                if (wasActive)
                    EngineHost.Disable(b);
                if (b.awoken)
                    EngineHost.Call(b, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
                RemoveComponent(c, wasActive);
            transform.parent = null;
            destroyed = true;
            EngineHost.objects.Remove(this);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name);
            clone.layer = layer;
            clone.m_Active = m_Active;
            if (transform is RectTransform)
                clone.UseRectTransform();
            clone.transform.parent = parent;
            clone.transform.position = transform.position;
            clone.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform)
                    continue;
                // A shallow copy keeps every reference field pointing at the original's objects.
                // Unity's Instantiate repoints references to the original's own components and
                // children at their clones.
                Component copy = (Component)c.ShallowCopy();
                if (copy is Behaviour b)
                    b.awoken = b.started = b.isEnabled = false;
                clone.Attach(copy);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Each transform keeps its own world position and scale. Moving or scaling a parent leaves
        /// its children where they are, unlike Unity, where they follow.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (m_Parent != null)
                    m_Parent.children.Remove(this);
                m_Parent = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        /// <summary>The direct child of that name, or null.</summary>
        public Transform Find(string childName)
        {
            // Only direct children are matched, by exact name. A path such as "A/B", which Unity's
            // Find follows down the hierarchy, finds nothing here.
            foreach (Transform child in children)
            {
                if (child.name == childName)
                    return child;
            }
            return null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        internal bool awoken;
        internal bool started;
        internal bool isEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now, then on from the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            EngineHost.Start(this, routine);
            return new Coroutine();
        }

        /// <summary>Calls the method of that name (private ones too) once the delay has passed.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = EngineHost.time + time });
        }
    }

    public sealed class Coroutine
    {
    }
}
