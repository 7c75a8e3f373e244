// Engine stand-in: GameObject with components, active flags and the Awake/OnEnable/OnDisable lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>A prefab asset (a loaded view): not in the scene, gets no messages.</summary>
        internal bool m_IsAsset;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_IsAsset = PlayerLoop.s_CreatingAssets > 0;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (!m_IsAsset) PlayerLoop.AddRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// anything else.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, but Unity throws when it is set to a tag that is not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// A plain string comparison here, while Unity logs an error when t is not a defined tag.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!m_IsAsset)
            {
                PlayerLoop.Register(c);
                if (activeInHierarchy) PlayerLoop.Activate(c);
            }
            return c;
        }

        /// <summary>Adds a component without any message (used while building prefabs and clones).</summary>
        internal Component AddComponentSilently(Type type, Component instance = null)
        {
            var c = instance ?? (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        internal void RemoveComponent(Component c) { m_Components.Remove(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            return m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray(); }

        public Component[] GetComponents(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.m_IsAsset) return;
            if (!includeInactive && go.m_IsAsset && !go.m_ActiveSelf) return;
            foreach (var c in go.m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            foreach (var child in go.transform.m_Children.ToArray())
                Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && o == null)) return c;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            PlayerLoop.HierarchyChanged(this);
        }

        /// <summary>Finds an active GameObject by name, or by a path such as "A/B".</summary>
        public static GameObject Find(string name)
        {
            // Trimming the leading '/' means "/Hand" also finds a Hand that has a parent, whereas
            // in Unity that path matches only a root object.
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match) return go;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            bool was = activeInHierarchy;
            foreach (var child in transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in m_Components.ToArray())
            {
                if (was) PlayerLoop.Deactivate(c);
                PlayerLoop.SendDestroy(c);
            }
            if (transform.parent != null) transform.parent.m_Children.Remove(transform);
            transform.m_Parent = null;
            PlayerLoop.RemoveRoot(this);
            base.DestroyNow();
            foreach (var c in m_Components) c.m_Destroyed = true;
        }
    }
}
