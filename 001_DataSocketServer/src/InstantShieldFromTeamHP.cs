/*
 * Grants a shield worth hpPct percent of the maximum HP, rounded. For example, 2000 at 15 gives
 * 300.
 */
using UnityEngine;

public class InstantShieldFromTeamHP : InstantEffect
{
    public float hpPct;   // 팀원 피 %
    public InstantShieldFromTeamHP() { }

    public override void Execute(HeroParam owner)
    {
        float maxTeamHP = BattleData.Ins.Max(BStat.HP) * hpPct / 100f;
        BattleData.Ins.AddShield(Mathf.RoundToInt(maxTeamHP));
    }
}
