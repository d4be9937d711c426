// Stand-in for the engine's GameObject: a named node with components, a Transform and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        readonly Transform m_Transform;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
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
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            m_Active = value;
            EngineLoop.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Cloner.CreateRaw(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.AddBehaviour(mb);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in m_Components) if (c.GetType().Name == type && !c.m_Destroyed) return c; return null; }
        public T[] GetComponents<T>() { var r = new List<T>(); Collect(r, false, true, false); return r.ToArray(); }
        public Component[] GetComponents(Type type) { return Of(type, GetComponents<Component>()); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
        public Component GetComponentInChildren(Type type) { var a = GetComponentsInChildren(type, false); return a.Length > 0 ? a[0] : null; }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); Collect(r, includeInactive, true, true); return r.ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Of(type, GetComponentsInChildren<Component>(includeInactive)); }
        public void GetComponents<T>(List<T> results) { results.Clear(); Collect(results, false, true, false); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); Collect(results, includeInactive, true, true); }
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }

        static Component[] Of(Type type, Component[] all) { return Array.FindAll(all, c => type.IsInstanceOfType(c)); }

        internal void Collect<T>(List<T> r, bool includeInactive, bool self, bool children)
        {
            if (!includeInactive && children && !activeInHierarchy) return;
            if (self) foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) r.Add(t);
            if (children) foreach (var ch in m_Transform.m_Children) ch.gameObject.Collect(r, includeInactive, true, true);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !c.m_Destroyed) found |= EngineLoop.CallByName(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var go in GetComponentsInChildren<Transform>()) go.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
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
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var go in EngineLoop.AllObjects()) if (go.tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
