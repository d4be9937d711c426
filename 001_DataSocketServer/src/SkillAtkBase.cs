using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attack of an active skill. Prepare makes the attacks; PrepareWrapper adds the setting's
/// before and after work to each. The base makes one attack of the caster's faith and this
/// round's attack, with the caster's auras, on the setting's targets.
/// </summary>
public class SkillAtkBase : ScriptableObject
{
    public List<AtkToMob> PrepareWrapper(AtkSetting setting, HeroParam owner)
    {
        List<AtkToMob> atks = Prepare(setting, owner);
        foreach (AtkToMob atk in atks)
        {
            atk.BeforehandWork = setting.beforeAtkAttr;
            atk.AfterwardWork = setting.afterAtkAttr;
        }
        return atks;
    }

    protected virtual List<AtkToMob> Prepare(AtkSetting setting, HeroParam owner)
    {
        HeroFaith target = setting.targetFaith != null ? setting.targetFaith.GetFaith(owner.Faith) : HeroFaith.NONE;
        int atk = BattleFormula.Ins.HeroAtk(owner, owner.Final(HeroParamDef.ATK));
        return new List<AtkToMob> { new HeroFaithAtk(owner.Faith, owner.CRace, atk, setting.mobCount, target) };
    }
}
