/*
 * Fills a hero status panel from the assigned hero's parameters when BaseDialog.Show calls
 * ShowStuff, then pauses the game until the dialog is hidden. HideStuff resumes the game at the
 * start of Hide, and Close is the public way to start that hide. The two sprite helpers turn the
 * hero's type and race into sprite names, with a fallback for values they do not list.
 */
using UnityEngine;

public class HeroStatusDialog : BaseDialog
{
    public UILabel heroName;

    public UISprite faithSprite;

    public UISprite typeSprite;

    public UISprite raceSprite;

    public StatusItem statHp;
    public StatusItem statAtk;
    public StatusItem statHeal;
    public StatusItem statCriRate;
    public StatusItem statCriDmg;
    public StatusItem statTime;
    public StatusItem statGift;
    public UILabel cdRound;

    /// <summary>
    /// ShowStuff reads hero.heroParam and hero.asExe, so this has to be assigned before Show is
    /// called.
    /// </summary>
    public HeroUI hero;

    /// <summary>
    /// Called from BaseDialog.OnDestroy, so it drops the widget references when the dialog object
    /// is destroyed.
    /// </summary>
    protected override void ClearAll()
    {
        heroName = null;
        faithSprite = null;
        typeSprite = null;
        raceSprite = null;
        statHp = null;
        statAtk = null;
        statHeal = null;
        statCriRate = null;
        statCriDmg = null;
        statTime = null;
        statGift = null;
        cdRound = null;
    }

    protected override void ShowStuff()
    {
        HeroParam param = hero.heroParam;

        heroName.text = param.Template.CharName;
        faithSprite.spriteName = string.Format("Faith{0}", Define.FaithColorStr(param.Faith));
        typeSprite.spriteName = TypeSpriteName(param.Template.m_charType);
        raceSprite.spriteName = RaceSpriteName(param.Template.m_race);
        cdRound.text = hero.asExe.CDRound.ToString();

        // Each row receives both the base and the final value of one stat, and the two percentage
        // stats also pass a "%" suffix.
        statHp.SetValue(param.Base(HeroParamDef.MAX_HP), param.Final(HeroParamDef.MAX_HP));
        statAtk.SetValue(param.Base(HeroParamDef.ATK), param.Final(HeroParamDef.ATK));
        statHeal.SetValue(param.Base(HeroParamDef.HEAL), param.Final(HeroParamDef.HEAL));
        statCriRate.SetValue(param.Base(HeroParamDef.CRI_PCT), param.Final(HeroParamDef.CRI_PCT), "%");
        statCriDmg.SetValue(param.Base(HeroParamDef.CRI_DMG_PCT), param.Final(HeroParamDef.CRI_DMG_PCT), "%");
        statTime.SetValue(param.Base(HeroParamDef.TIME), param.Final(HeroParamDef.TIME));
        statGift.SetValue(param.Base(HeroParamDef.ANGER), param.Final(HeroParamDef.ANGER));

        // This pairs with GameContinue in HideStuff, and because Show returns early while the
        // dialog is open, each opening pauses only once.
        Utility.GamePause();
    }

    /// <summary>
    /// SUPPORT maps to the "Type_Gift" sprite, and any type not listed falls back to "Type_Attack".
    /// </summary>
    string TypeSpriteName(CharType cType)
    {
        switch (cType)
        {
            case CharType.ATTACK:
                return "Type_Attack";

            case CharType.HEAL:
                return "Type_Heal";

            case CharType.SUPPORT:
                return "Type_Gift";

            case CharType.TANK:
                return "Type_Tank";

            case CharType.TIME:
                return "Type_Time";
        }

        return "Type_Attack";
    }

    /// <summary>
    /// Any race not listed here falls back to "Race_Human".
    /// </summary>
    string RaceSpriteName(CharRace cRace)
    {
        switch (cRace)
        {
            case CharRace.ELF:
                return "Race_Elf";

            case CharRace.GOD:
                return "Race_God";

            case CharRace.HUMAN:
                return "Race_Human";
        }

        return "Race_Human";
    }

    /// <summary>
    /// This runs before the reverse tween starts, so the game resumes as the panel begins to fade
    /// rather than after it is disabled.
    /// </summary>
    protected override void HideStuff()
    {
        Utility.GameContinue();
    }

    public void Close()
    {
        Hide();
    }
}
