// Stand-in for the engine's Resources and AssetBundle, reading the project's data form:
// a JSON array of objects (keys = public or [SerializeField] field names) per file, the type named by the file;
// a field holding a ScriptableObject (an asset saved with the template, often of an abstract type) is a JSON
// object whose "$type" names its concrete class; any other file is a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    static class Assets
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter(), new AssetConverter() } };

        // A saved asset reference inside a template: {"$type": "<concrete class>", fields...}, at any depth.
        sealed class AssetConverter : JsonConverterFactory
        {
            public override bool CanConvert(Type t) { return typeof(ScriptableObject).IsAssignableFrom(t); }
            public override JsonConverter CreateConverter(Type t, JsonSerializerOptions o) { return (JsonConverter)Activator.CreateInstance(typeof(Converter<>).MakeGenericType(t)); }
            sealed class Converter<T> : JsonConverter<T> where T : class
            {
                public override T Read(ref Utf8JsonReader reader, Type t, JsonSerializerOptions o)
                {
                    var e = JsonElement.ParseValue(ref reader);
                    if (e.ValueKind != JsonValueKind.Object) return null;
                    var type = e.TryGetProperty("$type", out var n) ? FindType(n.GetString()) : t;
                    if (type == null || !t.IsAssignableFrom(type) || type.IsAbstract) throw new JsonException("no " + t.Name + " class named " + (n.ValueKind == JsonValueKind.String ? n.GetString() : t.Name));
                    return (T)(object)Fill(type, e);
                }
                public override void Write(Utf8JsonWriter w, T v, JsonSerializerOptions o) { throw new NotSupportedException(); }
            }
        }

        internal static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in SafeTypes(a))
                    if (t.Name == name || t.FullName == name) return t;
            return null;
        }
        static Type[] SafeTypes(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); } }

        // One object per entry of a JSON array (a single JSON object counts as one entry).
        internal static List<Object> Build(string typeName, byte[] json)
        {
            var r = new List<Object>();
            var type = FindType(typeName);
            if (type == null || !typeof(Object).IsAssignableFrom(type)) return r;
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;
            if (root.ValueKind == JsonValueKind.Array) foreach (var e in root.EnumerateArray()) r.Add(Fill(type, e));
            else if (root.ValueKind == JsonValueKind.Object) r.Add(Fill(type, root));
            return r;
        }

        static Object Fill(Type type, JsonElement e)
        {
            var o = (Object)Cloner.CreateRaw(type);
            o.name = type.Name;
            var fields = Cloner.SerializedFields(type);
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name == "name" && p.Value.ValueKind == JsonValueKind.String) o.name = p.Value.GetString();
                var f = Array.Find(fields, x => x.Name == p.Name);
                if (f == null) continue;
                try { f.SetValue(o, p.Value.Deserialize(f.FieldType, s_Options)); }
                catch (Exception ex) { Debug.LogWarning(type.Name + "." + f.Name + ": " + ex.Message); }
            }
            return o;
        }

        internal static bool IsText(Type t) { return t == typeof(Object) || t == typeof(TextAsset); }
        internal static Object Text(string name, byte[] bytes) { return new TextAsset(bytes, name); }
    }

    public static class Resources
    {
        static string s_Root = "Resources";
        /// <summary>Sets the folder Resources.Load reads from.</summary>
        public static void SetRoot(string path) { s_Root = path; }

        static string FindFile(string path)
        {
            string full = Path.Combine(s_Root, path);
            if (File.Exists(full)) return full;
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var hits = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            return hits.Length > 0 ? hits[0] : null;
        }

        /// <summary>
        /// Without a type, any file that is found comes back as a TextAsset of its raw bytes,
        /// whatever it holds, whereas Unity's Resources.Load(path) returns the asset stored at that
        /// path in its own type.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        static Object Load(string path, Type type)
        {
            var file = FindFile(path);
            if (file != null)
            {
                if (Assets.IsText(type)) return Assets.Text(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
                var all = Assets.Build(type.Name, File.ReadAllBytes(file));
                return all.Count > 0 ? all[0] : null;
            }
            // "Settings/<Type>/<name>": the entry with that name in Settings/<Type>.json.
            string parent = Path.GetDirectoryName(path.Replace('\\', '/')), name = Path.GetFileName(path);
            if (string.IsNullOrEmpty(parent) || Assets.IsText(type)) return null;
            var pf = FindFile(parent);
            if (pf == null) return null;
            foreach (var o in Assets.Build(Path.GetFileNameWithoutExtension(pf), File.ReadAllBytes(pf)))
                if (o.name == name && type.IsInstanceOfType(o)) return o;
            return null;
        }
    }

    // A bundle is one data file: a JSON array for the type its name gives, or a JSON object {"<TypeName>": [...], ...}.
    public class AssetBundle : Object
    {
        readonly byte[] m_Data;
        List<Object> m_Objects;
        AssetBundle(byte[] data, string name) { m_Data = data; this.name = name; }

        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path)) : null; }

        List<Object> Objects()
        {
            if (m_Objects != null) return m_Objects;
            m_Objects = new List<Object>();
            try
            {
                using var doc = JsonDocument.Parse(m_Data);
                if (doc.RootElement.ValueKind == JsonValueKind.Object && Assets.FindType(name) == null)
                    foreach (var p in doc.RootElement.EnumerateObject()) m_Objects.AddRange(Assets.Build(p.Name, Encoding.UTF8.GetBytes(p.Value.GetRawText())));
                else m_Objects.AddRange(Assets.Build(Path.GetFileName(name), m_Data));
            }
            catch (JsonException) { m_Objects.Add(Assets.Text(name, m_Data)); }
            return m_Objects;
        }

        public Object[] LoadAll() { return Objects().ToArray(); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && m_Objects != null) foreach (var o in m_Objects) o.m_Destroyed = true;
            m_Destroyed = true;
        }
    }
}
