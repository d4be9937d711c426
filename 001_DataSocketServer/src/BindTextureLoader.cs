using UnityEngine;

/// <summary>
/// Shows a bound texture on this object's UITexture, having TextureStore load it first.
/// </summary>
public class BindTextureLoader : MonoBehaviour
{
    private BindTexture m_texture;

    /// <summary>
    /// With nothing bound, the texture is cleared.
    /// </summary>
    public void LoadBindTexture(BindTexture a_texture)
    {
        m_texture = a_texture;
        string path = a_texture == null ? null : a_texture.GetAssetPath();
        if (path == null)
        {
            Apply();
            return;
        }
        LoadResourceEvent evt = new LoadResourceEvent(Apply);
        evt.AddAsset(path);
        TextureStore.Instance.PrepareThese(evt);
    }

    void Apply()
    {
        string path = m_texture == null ? null : m_texture.GetAssetPath();
        GetComponent<UITexture>().mainTexture = path == null ? null : TextureStore.Instance.GetRes(path) as Texture;
    }
}
