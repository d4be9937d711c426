// Stand-in for the engine's ScriptableObject and TextAsset: data objects with no scene.
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Cloner.CreateRaw(type); o.name = ""; return o; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }
}
