/*
 * Checks the team roster against playerIds by each hero's Template.ID: INCLUDE needs every listed
 * id present, EXCLUDE needs none present, and any other operation is treated as INCLUDE.
 */
using System.Collections.Generic;

public class ConditionTeamMember : SkillConditionBase
{
    public List<int> playerIds;

    public MemberExistOP operation;

    private List<HeroParam> teamHeros;

    public override bool IsFit(HeroParam owner)
    {
        // The roster is re-read on every call, and both helpers rely on this field being set
        // first.
        teamHeros = BattleData.Ins.AllHero;

        switch (operation)
        {
            case MemberExistOP.INCLUDE:
                return IsInclude();
            case MemberExistOP.EXCLUDE:
                return IsExclude();
            default:
                return IsInclude();
        }
    }

    private bool IsInclude()
    {
        // An empty playerIds list passes both INCLUDE and EXCLUDE.
        foreach (var pId in playerIds)
        {
            if (teamHeros.Find((HeroParam content) => { return content.Template.ID == pId; }) == null)
            {
                return false;
            }
        }

        return true;
    }

    private bool IsExclude()
    {
        foreach (var pId in playerIds)
        {
            if (teamHeros.Find((HeroParam content) => { return content.Template.ID == pId; }) != null)
            {
                return false;
            }
        }

        return true;
    }
}
