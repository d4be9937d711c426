/*
 * Broadcasts a deck change on MOB_SKILL_CHANGE_DECK_TWO, pairing a matcher for the from powers
 * with a transform to the to power, with false passed as the transform's second argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobTransUNOImage : MobAction
{
    public List<UNOPower> from;

    public UNOPower to;

    public override void Launch(MonsterUI mob)
    {
        UNOFitPower fit = new UNOFitPower();
        fit.AddCompareList(from);

        UNOTransPower trans = new UNOTransPower(to, false);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.MOB_SKILL_CHANGE_DECK_TWO, fit, trans);
    }
}
