// Stand-in for the engine's Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_GameObject.GetComponentsInChildren(false, results); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb && mb.m_Awoken) EngineLoop.RefreshEnabled(mb); }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnabled, m_Started;
        internal System.Reflection.MethodInfo[] m_Msgs;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
        /// <summary>
        /// No StartCoroutine(string) exists here, so every coroutine carries a null method name and
        /// this overload stops none. Unity likewise leaves coroutines started from an IEnumerator
        /// running when stopped by name.
        /// </summary>
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_Method == methodName); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        // Called as this.Invoke(name, argument, delay): the method gets the argument when the delay is up.
        public void Invoke(string methodName, object argument, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f, 1, argument); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeAt;
        internal int m_Frame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

}
