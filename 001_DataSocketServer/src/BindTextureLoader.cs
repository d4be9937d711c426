using UnityEngine;

/// <summary>
/// Shows a bound texture on this object's UITexture, loading it through TextureStore first when it
/// is not cached.
/// </summary>
public class BindTextureLoader : MonoBehaviour
{
    private BindTexture m_texture;
    private bool m_loading;

    void OnDestroy()
    {
        if (m_loading)
            TextureStore.Instance.RemoveCallBack(Apply);
    }

    /// <summary>
    /// The last call wins: a load still pending for an earlier texture is dropped.
    /// </summary>
    public void LoadBindTexture(BindTexture a_texture)
    {
        if (m_loading)
            TextureStore.Instance.RemoveCallBack(Apply);
        m_texture = a_texture;
        string path = a_texture == null ? null : a_texture.GetAssetPath();
        m_loading = path != null && TextureStore.Instance.GetRes(path) == null;
        if (!m_loading)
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
        m_loading = false;
        string path = m_texture == null ? null : m_texture.GetAssetPath();
        GetComponent<UITexture>().mainTexture = path == null ? null : TextureStore.Instance.GetRes(path) as Texture;
    }
}
