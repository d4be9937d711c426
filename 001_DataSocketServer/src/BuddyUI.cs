/*
 * Drives the buddy portrait in battle. Load pulls the buddy from BattleData and hides the whole
 * object when there is no buddy or no PS template. Otherwise it wires up the plug builder, a
 * PSExecutorEx with launch and aura callbacks, and the icon atlas. RoundProgress then calls
 * PastRound on both the buddy and its executor.
 */
using UnityEngine;

public class BuddyUI : MonoBehaviour
{
    public BindAtlasLoader m_icon;

	public EffectPlayer m_effectPlayer;

	public GameObject m_auraRoot;

    public HeroPlugBuilder plugBuilder;

    [HideInInspector]
    public HeroParam buddyParam;

    [HideInInspector]
    public PSExecutorEx psExe;

    void OnDestroy()
    {
        m_icon = null;
        m_effectPlayer = null;
        m_auraRoot = null;
        plugBuilder = null;

        buddyParam = null;
        psExe = null;
    }

    public void Load()
    {
        buddyParam = BattleData.Ins.BuddyParam;
        // The activeSelf checks in RoundProgress and the hint methods rely on this deactivation,
        // so they never touch psExe or the template when there is no usable buddy.
        if (buddyParam == null || buddyParam.PSTemplate == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        plugBuilder.SetHeroParam(buddyParam);
        
        psExe = new PSExecutorEx(buddyParam, OnPSLaunchEffect, OnPSAuraEffect);

        PlayerTemplate template = buddyParam.Template;
        m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
    }

    void OnPSLaunchEffect()
	{
		int effId = 42;
		PlayEffect(effId);
	}
	void OnPSAuraEffect(bool open)
	{
        // The aura sound plays only when the aura is turned on, not when it is turned off.
        m_auraRoot.gameObject.SetActive(open);
        if (open)
        {
            SoundManager.Ins.Play(DataManager.Config.SEPSAura);
        }
	}
	
	void PlayEffect(int effectId)
	{
		m_effectPlayer.PlayEffect (effectId);
	}

    public void RoundProgress()
    {
        if (gameObject.activeSelf)
        {
            buddyParam.PastRound();
            psExe.PastRound();
        }
    }


    void ShowSupportSkill()
    {
        if (gameObject.activeSelf)
        {
            DialogCaller.Ins.ShowSimpleHint(buddyParam.PSTemplate.m_desc.Comment);
        }
    }

    void HideSupportSkill()
    {
        if (gameObject.activeSelf)
        {
            DialogCaller.Ins.HideSimpleHint();
        }
    }
}
