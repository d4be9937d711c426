using UnityEngine;

/// <summary>
/// Shows a bound sprite on this object's UISprite, having AtlasStore load its atlas first. A button
/// given by SetButton gets the sprite as its normal sprite too.
/// </summary>
public class BindAtlasLoader : MonoBehaviour
{
    public bool m_bMakePixelPerfect;

    private UISprite m_sprite;
    private UIButton m_button;
    private BindAtlas m_atlas;
    private string m_spriteName;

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
    /// With no atlas bound, only the sprite name changes.
    /// </summary>
    public void LoadedBindAtlas(BindAtlas a_atlas, string a_sprite)
    {
        m_atlas = a_atlas;
        m_spriteName = a_sprite;
        string path = a_atlas == null ? null : a_atlas.GetAssetPath();
        if (path == null)
        {
            Apply();
            return;
        }
        LoadResourceEvent evt = new LoadResourceEvent(Apply);
        evt.AddAsset(path);
        AtlasStore.Instance.PrepareThese(evt);
    }

    public void ClearSprite()
    {
        m_atlas = null;
        Sprite.atlas = null;
        Sprite.spriteName = string.Empty;
    }

    void Apply()
    {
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
