using UnityEngine;

/// <summary>
/// The battle screen's team parts: the team buff icons, the team plugins, the AP and SP displays
/// and the heavy shake of the screen.
/// </summary>
public class BattleUIManager : MonoBehaviour
{
    public BuffIconListBase teamBuffIcons;
    public PlugBuilder teamPlugBuilder;
    public UILabel m_apLabel;
    public RunSliderNumber m_spSlider;
    public UITweener m_heavyShake;

    static BattleUIManager m_instance;
    public static BattleUIManager Ins { get { return m_instance; } }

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

    /// <summary>
    /// Shows the AP as "current/max".
    /// </summary>
    public void UpdateMaxAP()
    {
        m_apLabel.text = string.Format("{0}/{1}", BattleData.Ins.Cur(BStat.AP), BattleData.Ins.Max(BStat.AP));
    }

    public void UpdateSP()
    {
        int sp = BattleData.Ins.Cur(BStat.SP);
        m_spSlider.SetValue(sp, sp, BattleData.Ins.Max(BStat.SP));
    }

    public void HeavyShakeUI()
    {
        m_heavyShake.ResetToBeginning();
        m_heavyShake.PlayForward();
    }
}
