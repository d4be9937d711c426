/*
 * Applies a damage factor to a monster for each listed hero faith. Begin adds 100 - reducePct to
 * the faithDmgPct entry indexed by each faith, and End removes the same value from each entry.
 * Both loops walk the same list, so a faith listed twice is added twice and removed twice.
 */
using System.Collections.Generic;

public class MobFaithShieldAura : MobAuraBase
{
    List<HeroFaith> faiths;

    int reducePct;

    MonsterUI mob;

    public MobFaithShieldAura(int activeRound, MonsterUI mob, List<HeroFaith> faiths, int reducePct, string iconName)
        : base(MobAuraType.FAITH_SHIELD, activeRound, iconName)
    {
        this.mob = mob;
        this.faiths = faiths;
        this.reducePct = reducePct;
    }

    ~MobFaithShieldAura()
    {
        mob = null;
        faiths = null;
    }

    override public void Begin()
    {
        foreach (HeroFaith f in faiths)
        {
            mob.faithDmgPct[(int)f].Add(100 - reducePct);
        }
    }

    override public void End()
    {
        foreach (HeroFaith f in faiths)
        {
            mob.faithDmgPct[(int)f].Remove(100 - reducePct);
        }
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobFaithShieldTracer(mob.PosId, activeRound, faiths, reducePct, iconName);
    }
}
