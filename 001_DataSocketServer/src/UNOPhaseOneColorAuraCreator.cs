/*
 * Turns the selector's faith, resolved against the source hero's faith, into a color and wraps a
 * UNOTransColor action for that color in a phase-one aura.
 */
using CmdType = CmdDefine.CmdType;

/// <summary>
/// 控制UNO第一階段的機率 (產生出來時會註冊到Ultimate，等Ultimate需要時引動)
/// </summary>
public class UNOPhaseOneColorAuraCreator : TeamAuraCreator 
{
    public FaithSelector faith;

    public UNOPhaseOneColorAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        HeroFaith myFaith = faith.GetFaith(srcHero.Faith);

        UNOColor c = Define.FaithToColor(myFaith);

        return new UNOPhaseOneDoThingAura()
        {
            thing = new UNOTransColor(c)
        };
    }
}
