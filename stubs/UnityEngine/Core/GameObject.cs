// Unity stand-in: UnityEngine.GameObject (active state, components, the hierarchy's activation messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // An asset (a prefab that Resources.Load gives) gets no messages and is not found by FindObjectOfType.
        internal readonly bool m_IsAsset;

        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset)
                PlayerLoop.s_GameObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        // The first active object with that name.
        public static GameObject Find(string name)
        {
            // A name with a slash is compared as a whole name here, while Unity reads it as a path
            // down the hierarchy.
            return PlayerLoop.s_GameObjects.Find(g => !g.m_Destroyed && g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            RefreshTree();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                    MakeRect();
                return m_Transform;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type) == null)
                    AddComponent(r.m_Type);
            }
            // DisallowMultipleComponent is not checked here, so a second copy is added, while
            // Unity refuses it.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            c.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        // Depth first, this object first, children in sibling order.
        bool Collect<T>(List<T> found, bool includeInactive, bool first)
        {
            if (!includeInactive && !activeInHierarchy)
                return false;
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    found.Add(t);
                    if (first)
                        return true;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (child.m_GameObject.Collect(found, includeInactive, first) && first)
                    return true;
            }
            return false;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset && c is MonoBehaviour b)
                PlayerLoop.s_Behaviours.Add(b);
        }

        // Sends Awake/OnEnable/OnDisable where this object's subtree changed its state.
        internal void RefreshTree()
        {
            if (m_IsAsset || m_Destroyed)
                return;
            foreach (Component c in m_Components.ToArray())
                c.Refresh();
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.m_GameObject.RefreshTree();
        }

        internal void DestroyComponent(Component c)
        {
            c.OnDestroying();
            m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        internal void DestroyTree()
        {
            if (m_Destroyed)
                return;
            foreach (Component c in m_Components.ToArray())
                c.OnDestroying();
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.m_GameObject.DestroyTree();
            m_Transform.Unlink();
            foreach (Component c in m_Components)
                c.m_Destroyed = true;
            m_Destroyed = true;
        }

        // A UI component needs a RectTransform in place of the plain Transform.
        void MakeRect()
        {
            Transform old = m_Transform;
            RectTransform rect = new RectTransform();
            rect.m_GameObject = this;
            rect.CopyFrom(old);
            rect.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rect;
                rect.m_Children.Add(child);
            }
            m_Components[0] = rect;
            m_Transform = rect;
            old.m_Destroyed = true;
        }
    }
}
