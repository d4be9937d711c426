// Stand-in for the engine's ScriptableObject and TextAsset: data objects with no scene.
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Cloner.CreateRaw(type); o.name = ""; return o; }
        public static ScriptableObject CreateInstance(string className) { var t = Assets.FindType(className); return t == null ? null : CreateInstance(t); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }
}
