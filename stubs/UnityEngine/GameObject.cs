// Stand-in for Unity's GameObject (UnityEngine): active state through the hierarchy, tags, layers, components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool m_ActiveSelf = true;
        internal bool m_IsPrefab;
        internal readonly List<Component> m_Components = new List<Component>();
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            m_Name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            Attach(m_Transform);
            EngineHost.s_GameObjects.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored here, but Unity throws a UnityException when the tag is not defined
        /// in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, but Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// A scene object (not a prefab asset and not destroyed).
        internal bool IsLive
        {
            get
            {
                if (m_Destroyed) return false;
                var t = m_Transform;
                while (t.m_Parent != null) t = t.m_Parent;
                return !t.m_GameObject.m_IsPrefab;
            }
        }

        /// Live, active in the hierarchy and not inside a scene load: its scripts get messages.
        internal bool Running => !EngineHost.s_Loading && IsLive && activeInHierarchy;

        public void SetActive(bool value)
        {
            // A destroyed object is ignored here without error, but Unity throws a
            // MissingReferenceException when one is used.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = Running;
            m_ActiveSelf = value;
            bool now = Running;
            if (!was && now) EngineHost.ActivateTree(this);
            else if (was && !now) EngineHost.DeactivateTree(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.s_Behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) m_Transform = m_Transform.ReplaceByRect();
                return (T)(Component)m_Transform;
            }
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (Running) EngineHost.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        /// <summary>
        /// This overload is internal here, but Unity's GetComponentInChildren(bool includeInactive)
        /// is public.
        /// </summary>
        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                var own = GetComponent<T>();
                if (own != null) return own;
            }
            foreach (var child in m_Transform.m_Children)
            {
                var found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(includeInactive, result);
        }

        void Collect<T>(bool includeInactive, List<T> result)
        {
            if (includeInactive || activeInHierarchy)
                foreach (var c in m_Components)
                    if (c is T t) result.Add(t);
            foreach (var child in m_Transform.m_Children) child.m_GameObject.Collect(includeInactive, result);
        }

        /// <summary>
        /// This is internal here, but Unity's GetComponentInParent is public.
        /// </summary>
        internal T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// Calls methodName (any visibility, with arg when it takes one) on every enabled script of this active object.
        internal void SendMessageToScripts(string methodName, object arg)
        {
            if (!Running) return;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_On && !mb.m_Destroyed) EngineHost.Send(mb, methodName, arg, true);
        }
    }
}
