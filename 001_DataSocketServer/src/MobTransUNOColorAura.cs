/*
 * Timed aura form of the color change. Every Execute builds a fresh matcher for the from colors
 * and a transform to the to color, then broadcasts both on MOB_SKILL_CHANGE_DECK_TWO, so the deck
 * change repeats each time the aura is executed.
 */
using System.Collections.Generic;

public class MobTransUNOColorAura : MobAuraBase 
{
    List<UNOColor> from;

    UNOColor to;

    public MobTransUNOColorAura(int activeRound, List<UNOColor> from, UNOColor to, string iconName)
        : base(MobAuraType.TRANS_UNO_COLOR, activeRound, iconName)
    {
        this.from = from;
        this.to = to;
    }

    ~MobTransUNOColorAura()
    {
        from = null;
    }

    override public void Execute()
    {
        UNOFitColor fit = new UNOFitColor();
        fit.AddCompareList(from);

        UNOTransColor trans = new UNOTransColor(to);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.MOB_SKILL_CHANGE_DECK_TWO, fit, trans);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobTransUNOColorTracer(mob.PosId, activeRound, from, to, iconName);
    }
}
