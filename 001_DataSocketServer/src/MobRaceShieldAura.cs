/*
 * Applies a damage factor to a monster for each listed character race. Begin adds 100 - reducePct
 * to the raceDmgPct entry indexed by each race, and End removes the same value from each entry.
 * Both loops walk the same list, so a race listed twice is added twice and removed twice.
 */
using System.Collections.Generic;

public class MobRaceShieldAura : MobAuraBase
{
    List<CharRace> races;

    int reducePct;

    MonsterUI mob;

    public MobRaceShieldAura(int activeRound, MonsterUI mob, List<CharRace> races, int reducePct, string iconName)
        : base(MobAuraType.RACE_SHIELD, activeRound, iconName)
    {
        this.mob = mob;
        this.races = races;
        this.reducePct = reducePct;
    }

    ~MobRaceShieldAura()
    {
        mob = null;
        races = null;
    }

    override public void Begin()
    {
        foreach (CharRace race in races)
        {
            mob.raceDmgPct[(int)race].Add(100 - reducePct);
        }
    }

    override public void End()
    {
        foreach (CharRace race in races)
        {
            mob.raceDmgPct[(int)race].Remove(100 - reducePct);
        }
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobRaceShieldTracer(mob.PosId, activeRound, races, reducePct, iconName);
    }
}
