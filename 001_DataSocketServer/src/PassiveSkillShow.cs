using UnityEngine;

/// <summary>
/// Shows the hero whose passive skill just fired, at the place and scale of the hero template's
/// show setting.
/// </summary>
public class PassiveSkillShow : MonoBehaviour
{
    public BindAtlasLoader m_icon;
    public UITweener m_tween;

    static PassiveSkillShow m_instance;
    public static PassiveSkillShow Ins { get { return m_instance; } }

    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public void Play(HeroParam hero)
    {
        PlayerTemplate template = hero.Template;
        PassiveSkillShowSetting setting = template.m_passiveShowSetting;
        gameObject.SetActive(true);
        transform.localPosition = setting.pos;
        transform.localScale = Vector3.one * setting.scale;
        m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
        m_tween.ResetToBeginning();
        m_tween.PlayForward();
    }
}
