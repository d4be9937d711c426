// Stand-in for the engine's built-in components (Animator, Camera, colliders, renderers) and assets (textures, material, sprite): state only, nothing drawn or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        /// <summary>The state names Play/CrossFade asked for, in order.</summary>
        public readonly List<string> playedStates = new List<string>();
        public float speed = 1f;
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public bool GetBool(string name) { return m_Params.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public int GetInteger(string name) { return m_Params.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public float GetFloat(string name) { return m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetTrigger(string name) { m_Params[name] = true; }
        public void ResetTrigger(string name) { m_Params[name] = false; }
        public bool GetTrigger(string name) { return GetBool(name); }
        public void Play(string stateName) { playedStates.Add(stateName); }
        public void Play(string stateName, int layer) { playedStates.Add(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { playedStates.Add(stateName); }
        public void CrossFade(string stateName, float transitionDuration) { playedStates.Add(stateName); }
        public void Rebind() { m_Params.Clear(); }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
        public float orthographicSize = 1f;
        public bool orthographic = true;
        public int cullingMask = -1;
        public float depth;
        public Color backgroundColor = Color.black;
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.TransformPoint(new Vector3((p.x / Screen.width - 0.5f) * 2f * orthographicSize * Screen.width / Screen.height, (p.y / Screen.height - 0.5f) * 2f * orthographicSize, p.z)); }
        public Vector3 WorldToScreenPoint(Vector3 w) { var l = transform.InverseTransformPoint(w); return new Vector3((l.x / (2f * orthographicSize * Screen.width / Screen.height) + 0.5f) * Screen.width, (l.y / (2f * orthographicSize) + 0.5f) * Screen.height, l.z); }
    }

    public class Collider2D : Behaviour { public bool isTrigger; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; public Vector2 offset; }
    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Vector3 center; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public int sortingOrder;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>(), m_Scales = new Dictionary<string, Vector2>();
        public Texture mainTexture;
        public Color color = Color.white;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { mainTexture = source.mainTexture; color = source.color; shader = source.shader; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return m_Offsets.TryGetValue(propertyName, out var v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return m_Scales.TryGetValue(propertyName, out var v) ? v : Vector2.one; }
    }

    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public void Apply() { }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture?.name }; }
    }

    public class AudioClip : Object { public float length; }
}
