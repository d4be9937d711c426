/*
 * Timed aura form of the power change. Every Execute builds a fresh matcher for the from powers
 * and a transform to the to power, then broadcasts both on MOB_SKILL_CHANGE_DECK_TWO, so the deck
 * change repeats each time the aura is executed.
 */
using System.Collections.Generic;

public class MobTransUNOImageAura : MobAuraBase
{
    List<UNOPower> from;

    UNOPower to;

    public MobTransUNOImageAura(int activeRound, List<UNOPower> from, UNOPower to, string iconName)
        : base(MobAuraType.TRANS_UNO_IMAGE, activeRound, iconName)
    {
        this.from = from;
        this.to = to;
    }
        
    ~MobTransUNOImageAura()
    {
        from = null;
    }

    override public void Execute()
    {
        UNOFitPower fit = new UNOFitPower();
        fit.AddCompareList(from);

        UNOTransPower trans = new UNOTransPower(to, false);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.MOB_SKILL_CHANGE_DECK_TWO, fit, trans);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobTransUNOImageTracer(mob.PosId, activeRound, from, to, iconName);
    }
}
