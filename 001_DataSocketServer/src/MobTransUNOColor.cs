/*
 * Broadcasts a deck change on MOB_SKILL_CHANGE_DECK_TWO, pairing a matcher for the from colors
 * with a transform to the single to color.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobTransUNOColor : MobAction
{
    public List<UNOColor> from;

    public UNOColor to;

    public override void Launch(MonsterUI mob)
    {
        UNOFitColor fit = new UNOFitColor();
        fit.AddCompareList(from);

        UNOTransColor trans = new UNOTransColor(to);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.MOB_SKILL_CHANGE_DECK_TWO, fit, trans);
    }
}
