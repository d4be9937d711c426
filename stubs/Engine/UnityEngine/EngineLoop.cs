// The frame loop the engine would run: lifecycle messages, coroutines, Invokes, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy }
        class Invocation { public MonoBehaviour Owner; public string Method; public object Arg; public int Args; public float At, Rate; public bool Cancelled; }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Object> s_Destroys = new List<Object>();
        static readonly Dictionary<Type, MethodInfo[]> s_MsgCache = new Dictionary<Type, MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Exceptions thrown by game code during messages, coroutines and Invokes (also printed).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Runs one frame: pending Start, FixedUpdate, Update, Invokes, coroutines, LateUpdate, Destroy.</summary>
        public static void Tick(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_OnEnabled && !mb.m_Started && !mb.m_Destroyed) { mb.m_Started = true; Send(mb, Msg.Start); }
            RunAll(Msg.FixedUpdate);
            RunAll(Msg.Update);
            RunInvokes();
            RunCoroutines();
            RunAll(Msg.LateUpdate);
            foreach (var d in s_Destroys.ToArray()) DestroyNow(d);
            s_Destroys.Clear();
            if (s_PendingLevel != null) LoadLevel();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(o => o.m_Destroyed);
        }

        internal static string s_PendingLevel;
        static void LoadLevel()
        {
            string name = s_PendingLevel;
            s_PendingLevel = null;
            foreach (var go in s_Objects.ToArray()) if (go.transform.m_Parent == null && !go.m_KeepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            Application.sceneBuilder?.Invoke(name);
        }

        /// <summary>Destroys every object (those made while destroying too) and clears all pending work and the clock (for tests).</summary>
        public static void Reset()
        {
            for (var left = s_Objects.FindAll(go => go.transform.m_Parent == null); left.Count > 0; left = s_Objects.FindAll(go => !go.m_Destroyed && go.transform.m_Parent == null))
                left.ForEach(DestroyNow);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); Errors.Clear(); s_PendingLevel = null;
            Application.quitRequested = false;
            Time.ResetClock();
            Input.Clear();
        }

        /// <summary>Sends a message (e.g. OnApplicationPause, OnApplicationQuit) to every awake behaviour that has it.</summary>
        public static void Broadcast(string methodName, object arg = null)
        {
            foreach (var mb in s_Behaviours.ToArray()) if (mb.m_Awoken && !mb.m_Destroyed) CallByName(mb, methodName, arg);
        }

        /// <summary>Every live GameObject, inactive ones included, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() { foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go; }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            foreach (var c in go.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            foreach (var ch in go.transform.m_Children) Register(ch.gameObject);
        }

        internal static void AddBehaviour(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) { mb.m_Awoken = true; Send(mb, Msg.Awake); RefreshEnabled(mb); }
        }

        // Brings the subtree's behaviours in line with activeInHierarchy: Awake/OnEnable or OnDisable.
        internal static void Activate(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (active && !mb.m_Awoken) { mb.m_Awoken = true; Send(mb, Msg.Awake); }
                if (mb.m_Awoken) RefreshEnabled(mb);
                if (!active) StopCoroutines(mb, x => true);
            }
            foreach (var ch in go.transform.m_Children.ToArray()) Activate(ch.gameObject);
        }

        internal static void RefreshEnabled(MonoBehaviour mb)
        {
            bool on = mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy;
            if (on == mb.m_OnEnabled) return;
            mb.m_OnEnabled = on;
            Send(mb, on ? Msg.OnEnable : Msg.OnDisable);
        }

        internal static void ScheduleDestroy(Object obj) { s_Destroys.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Component>(true);
                foreach (var c in all) if (c is MonoBehaviour mb && mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, Msg.OnDisable); }
                foreach (var c in all) if (c is MonoBehaviour mb && !mb.m_Destroyed) { if (mb.m_Awoken) Send(mb, Msg.OnDestroy); Forget(mb); }
                foreach (var c in all) { c.m_Destroyed = true; c.m_GameObject.m_Destroyed = true; }
                go.transform.AttachTo(null);
                return;
            }
            if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Send(mb, Msg.OnDisable); }
                    if (mb.m_Awoken) Send(mb, Msg.OnDestroy);
                    Forget(mb);
                }
                comp.m_GameObject.m_Components.Remove(comp);
            }
            obj.m_Destroyed = true;
        }

        static void Forget(MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvokes(mb, null); }

        static void RunAll(Msg m)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed && Messages(mb)[(int)m] != null) Send(mb, m);
        }

        static MethodInfo[] Messages(MonoBehaviour mb)
        {
            if (mb.m_Msgs != null) return mb.m_Msgs;
            var type = mb.GetType();
            if (!s_MsgCache.TryGetValue(type, out var r))
            {
                var names = Enum.GetNames(typeof(Msg));
                r = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++) r[i] = FindMethod(type, names[i], 0);
                s_MsgCache[type] = r;
            }
            return mb.m_Msgs = r;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) return m;
            return null;
        }

        static void Send(MonoBehaviour mb, Msg m)
        {
            var mi = Messages(mb)[(int)m];
            if (mi == null) return;
            var r = Call(mb, mi, null);
            if (r is IEnumerator e && (m == Msg.Start || m == Msg.Awake || m == Msg.OnEnable)) StartCoroutine(mb, e, null);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo mi, object arg)
        {
            try { return mi.Invoke(mb, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Report(e is TargetInvocationException t ? t.InnerException : e); return null; }
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object arg)
        {
            var mi = FindMethod(mb.GetType(), name, arg == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, arg == null ? 1 : 0);
            if (mi == null) return false;
            Call(mb, mi, arg);
            return true;
        }

        static void Report(Exception e) { Errors.Add(e); Debug.LogException(e); }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb, m_Method = method };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (var c in s_Coroutines.ToArray())
                if (c.m_Owner == (object)mb && which(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
        }

        static void RunCoroutines()
        {
            foreach (var c in s_Coroutines.ToArray())
                if (!c.m_Done && c.m_Frame != Time.frameCount && Ready(c)) Step(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= c.m_ResumeAt;
                case WWW w: return w.isDone;
                case Coroutine other: return other.m_Done;
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            c.m_Frame = Time.frameCount;
            while (c.m_Stack.Count > 0)
            {
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.m_Stack.Clear(); break; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator inner) { c.m_Stack.Push(inner); continue; }
                c.m_Wait = cur;
                if (cur is WaitForSeconds ws) c.m_ResumeAt = Time.time + ws.m_Seconds;
                return;
            }
            c.m_Done = true;
            s_Coroutines.Remove(c);
            foreach (var w in s_Coroutines.ToArray()) if (w.m_Wait == c && !w.m_Done) Step(w);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate, int args = 0, object arg = null)
        {
            s_Invokes.Add(new Invocation { Owner = mb, Method = method, At = Time.time + time, Rate = rate, Args = args, Arg = arg });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            foreach (var i in s_Invokes) if (i.Owner == (object)mb && (method == null || i.Method == method)) i.Cancelled = true;
            s_Invokes.RemoveAll(i => i.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Invokes.Exists(i => i.Owner == (object)mb && !i.Cancelled && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.Cancelled || i.At > Time.time) continue;
                if (i.Owner.m_Destroyed) { i.Cancelled = true; continue; }
                if (i.Rate > 0) i.At += i.Rate; else i.Cancelled = true;
                var mi = FindMethod(i.Owner.GetType(), i.Method, i.Args);
                if (mi == null) Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
                else Call(i.Owner, mi, i.Arg);
            }
            s_Invokes.RemoveAll(i => i.Cancelled);
        }
    }
}
