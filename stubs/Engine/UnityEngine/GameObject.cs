// Stand-in for the engine's GameObject: a named node with components, a Transform and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_KeepOnLoad, m_Prefab;
        readonly Transform m_Transform;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (register) EngineLoop.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            m_Active = value;
            EngineLoop.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Cloner.CreateRaw(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.AddBehaviour(mb);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
        public T[] GetComponents<T>() { var r = new List<T>(); Collect(r, false, true, false); return r.ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); Collect(r, includeInactive, true, true); return r.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); Collect(results, includeInactive, true, true); }
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }


        internal void Collect<T>(List<T> r, bool includeInactive, bool self, bool children)
        {
            if (!includeInactive && children && !activeInHierarchy) return;
            if (self) foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) r.Add(t);
            if (children) foreach (var ch in m_Transform.m_Children) ch.gameObject.Collect(r, includeInactive, true, true);
        }

        public static GameObject Find(string name)
        {
            string first = name.TrimStart('/'), rest = null;
            int i = first.IndexOf('/');
            if (i >= 0) { rest = first.Substring(i + 1); first = first.Substring(0, i); }
            foreach (var go in EngineLoop.AllObjects())
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (rest == null) return go;
                var t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag)
        {
            // Any tag string is accepted, and one that matches no object gives null. Unity throws
            // a UnityException when the tag is not defined in the project's tag list.
            foreach (var go in EngineLoop.AllObjects()) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
