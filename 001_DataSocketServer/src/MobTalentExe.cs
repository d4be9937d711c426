/*
 * Applies a monster talent as permanent auras. CanExe is always true, and DoActions recomputes the
 * targets from the talent's target rule before Cast creates one aura per target. RemoveTalent
 * later cancels the recorded aura type on those same targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobTalentExe : MobExeBase
{
    private MobTalent talent;
    private List<MonsterUI> mobTargets = null;
    private MobAuraType mobAuraType;

    private MonsterUI owner;

    public MobTalentExe(MobTalent setting, MonsterUI mob)
    {
        talent = setting;
        owner = mob;
    }

    ~MobTalentExe()
    {
        talent = null;
        if (mobTargets != null)
        {
            mobTargets.Clear();
        }
        mobTargets = null;
    }

    private void CheckMobTarget()
    {
        if (mobTargets == null)
        {
            mobTargets = new List<MonsterUI>(talent.mobTarget.TargetList(owner));
        }
    }

    public override bool CanExe(MonsterUI mob)
    {
        return true;
    }

    protected override void DoActions(MonsterUI mob)
    {
        mobTargets = new List<MonsterUI>(talent.mobTarget.TargetList(owner));
        Cast(mob);
    }

    protected override string GetTalkMsg(MonsterUI mob)
    {
        return talent.talkMsg.Name;
    }

    public override void PlayEffect(MonsterUI mob)
    {
        // nothing
    }

    public void Cast(MonsterUI mob)
    {
        foreach (MonsterUI monster in mobTargets)
        {
            // A round count of 0 makes the aura permanent because PastRound never counts it down,
            // so it stays until it is cancelled or replaced.
            MobAuraBase aura = talent.mobAura.Create(0, monster);
            mobAuraType = aura.AuraType;
            monster.AddAura(aura);
        }
    }

    public void RemoveTalent(MonsterUI mob)
    {
        // Targets come from the last cast, or are computed now if no cast has been made.
        CheckMobTarget();

        foreach (MonsterUI monster in mobTargets)
        {
            monster.CancelAura(mobAuraType);
        }
    }
}
