// Stand-in for the engine's Object: name, destroyed-equals-null, Instantiate (deep copy; a prefab's copy comes out active), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        readonly int m_Id = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return m_Id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }

        public static void Destroy(Object obj) { if ((object)obj != null) EngineLoop.ScheduleDestroy(obj); }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var go in EngineLoop.AllObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }
    }

    // Deep copy for Instantiate: the object tree, its components and their serialized fields
    // (public or [SerializeField]); references into the copied tree point at the copies.
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)CreateRaw(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            if (root.m_Prefab) { root.m_Prefab = false; root.m_Active = true; } // a prefab's copy comes out as it was saved
            root.name = src.name + "(Clone)";
            root.transform.m_LocalPosition = src.transform.position;
            root.transform.m_LocalRotation = src.transform.rotation;
            foreach (var (a, b) in pairs) CopyFields(a, b, map, 0);
            EngineLoop.Register(root);
            EngineLoop.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false);
            map[src] = go;
            go.layer = src.layer; go.tag = src.tag; go.m_Active = src.m_Active; go.m_Prefab = src.m_Prefab;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)CreateRaw(c.GetType());
                n.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                go.m_Components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in st.m_Children) CloneTree(ch.gameObject, map, pairs).transform.AttachTo(t);
            return go;
        }

        internal static object CreateRaw(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && !(t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine"); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Any struct passes here, while the engine serializes a custom struct only when it is
            // marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A struct comes back whole, so Object references inside a struct field keep pointing
            // at the original tree, where the engine would point them at the copies.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            var c = CreateRaw(v.GetType());
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
