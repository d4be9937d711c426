using UnityEngine;

/// <summary>
/// Shows a bound sprite on this object's UISprite, loading its atlas through AtlasStore first when
/// it is not cached. A button given by SetButton gets the sprite as its normal sprite too.
/// </summary>
public class BindAtlasLoader : MonoBehaviour
{
    public bool m_bMakePixelPerfect;

    private UISprite m_sprite;
    private UIButton m_button;
    private BindAtlas m_atlas;
    private string m_spriteName;
    private bool m_loading;

    public UISprite Sprite
    {
        get
        {
            if (m_sprite == null)
                m_sprite = GetComponent<UISprite>();
            return m_sprite;
        }
    }

    void OnDestroy()
    {
        StopLoading();
        m_sprite = null;
        m_button = null;
    }

    public void SetButton(UIButton a_button)
    {
        m_button = a_button;
    }

    public void LoadedBindAtlas(SpriteDescriber a_desc)
    {
        LoadedBindAtlas(a_desc.m_atlas, a_desc.m_sprite);
    }

    /// <summary>
    /// The last call wins: a load still pending for an earlier sprite is dropped.
    /// </summary>
    public void LoadedBindAtlas(BindAtlas a_atlas, string a_sprite)
    {
        StopLoading();
        m_atlas = a_atlas;
        m_spriteName = a_sprite;
        string path = a_atlas == null ? null : a_atlas.GetAssetPath();
        if (path == null || AtlasStore.Instance.GetRes(path) != null)
        {
            Apply();
            return;
        }
        m_loading = true;
        LoadResourceEvent evt = new LoadResourceEvent(Apply);
        evt.AddAsset(path);
        AtlasStore.Instance.PrepareThese(evt);
    }

    public void ClearSprite()
    {
        StopLoading();
        m_atlas = null;
        Sprite.atlas = null;
        Sprite.spriteName = string.Empty;
    }

    void StopLoading()
    {
        if (m_loading)
            AtlasStore.Instance.RemoveCallBack(Apply);
        m_loading = false;
    }

    void Apply()
    {
        m_loading = false;
        string path = m_atlas == null ? null : m_atlas.GetAssetPath();
        if (path != null)
            Sprite.atlas = AtlasStore.Instance.GetRes(path) as UIAtlas;
        Sprite.spriteName = m_spriteName;
        if (m_bMakePixelPerfect)
            Sprite.MakePixelPerfect();
        if (m_button != null)
            m_button.normalSprite = m_spriteName;
    }
}
