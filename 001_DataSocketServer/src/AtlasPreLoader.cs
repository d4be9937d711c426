using UnityEngine;

/// <summary>
/// Gathers atlases with AddRes, then Load has AtlasStore load them all; Loading is true until done.
/// </summary>
public class AtlasPreLoader : MonoBehaviour
{
    private LoadResourceEvent m_evt;
    private bool m_loading;

    public bool Loading
    {
        get { return m_loading; }
    }

    public void AddRes(BindAtlas a_atlas)
    {
        if (m_evt == null)
            m_evt = new LoadResourceEvent(OnLoaded);
        if (a_atlas != null && a_atlas.GetAssetPath() != null)
            m_evt.AddAsset(a_atlas.GetAssetPath());
    }

    public void Load()
    {
        if (m_evt == null)
            return;
        m_loading = true;
        LoadResourceEvent evt = m_evt;
        m_evt = null;
        AtlasStore.Instance.PrepareThese(evt);
    }

    void OnLoaded()
    {
        m_loading = false;
    }
}
