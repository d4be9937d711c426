// Stand-in for the engine's built-in components (Animator, Camera, collider, renderer) and assets (material, texture): state only, nothing drawn or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public bool GetBool(string name) { return m_Params.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public int GetInteger(string name) { return m_Params.TryGetValue(name, out var v) && v is int i ? i : 0; }
        // No state machine runs, so a trigger stays set until Rebind.
        public void SetTrigger(string name) { m_Params[name] = true; }
        public void Rebind() { m_Params.Clear(); }
    }

    public class Camera : Behaviour
    {
        // A pixel-perfect UI camera: a world unit is a screen pixel, as the UI Root here is not scaled.
        public float orthographicSize = Screen.height / 2f;
        public int cullingMask = -1;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return transform.TransformPoint(new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z));
        }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public class Renderer : Component { public Material sharedMaterial; }

    public class Material : Object
    {
        public readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>(), textureScales = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { textureScales[propertyName] = scale; }
    }

    public class Texture : Object
    {
    }
}
