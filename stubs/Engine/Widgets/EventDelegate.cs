// Stand-in for the widget kit's EventDelegate: a callback, or a method named on a target with
// parameters read by name from other objects' members when it runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

        public object value
        {
            get
            {
                if (obj == null) return null;
                string name = this.field;
                if (string.IsNullOrEmpty(name)) return obj;
                for (Type t = obj.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, Flags);
                    if (f != null) return f.GetValue(obj);
                    PropertyInfo p = t.GetProperty(name, Flags);
                    if (p != null) return p.GetValue(obj, null);
                }
                return null;
            }
        }
    }

    public MonoBehaviour target;
    public string methodName;
    public bool oneShot;
    Callback mCallback;
    MethodInfo mMethod;
    Parameter[] mParameters;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    MethodInfo method
    {
        get
        {
            if (mMethod == null && target != null && !string.IsNullOrEmpty(methodName))
                for (Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
                    mMethod = t.GetMethod(methodName, Flags);
            return mMethod;
        }
    }

    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null) mParameters = new Parameter[method == null ? 0 : method.GetParameters().Length];
            return mParameters;
        }
    }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (method == null) return false;
        object[] args = new object[parameters.Length];
        for (int i = 0; i < args.Length; i++) args[i] = mParameters[i] != null ? mParameters[i].value : null;
        method.Invoke(target, args);
        return true;
    }

    public void Clear()
    {
        target = null;
        methodName = null;
        mCallback = null;
        mMethod = null;
        mParameters = null;
    }

    public override bool Equals(object o)
    {
        if (o is Callback c) return mCallback != null && mCallback.Equals(c);
        EventDelegate d = o as EventDelegate;
        if (d == null) return false;
        if (ReferenceEquals(this, d)) return true;
        if (mCallback != null || d.mCallback != null) return mCallback != null && mCallback.Equals(d.mCallback);
        return target == d.target && methodName == d.methodName;
    }

    public override int GetHashCode() { return 0; }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate d = list[i];
            if (d != null)
            {
                d.Execute();
                if (i >= list.Count) break;
                if (list[i] != d) continue;
                if (d.oneShot) { list.RemoveAt(i); continue; }
            }
            i++;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
        EventDelegate ed = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot = false)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
        // NGUI adds a copy of a target-and-method delegate, but this stub puts ev itself in the
        // list and overwrites its oneShot, so one instance added to two lists shares that flag.
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list != null && list.RemoveAll(d => d != null && d.Equals(callback)) > 0;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        return list != null && list.RemoveAll(d => d != null && d.Equals(ev)) > 0;
    }
}
