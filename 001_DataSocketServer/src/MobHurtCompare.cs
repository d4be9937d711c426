using System.Collections.Generic;

/// <summary>
/// Order of the monsters an attack may pick: locked on first (by lock order), then one the hit
/// kills, then the one that takes the most damage, then the lower position.
/// </summary>
public class MobHurtCompare : IComparer<MobHurtOrder>
{
    public int Compare(MobHurtOrder x, MobHurtOrder y)
    {
        int result = x.mob.LockOrder.CompareTo(y.mob.LockOrder);
        if (result == 0)
        {
            result = y.willDie.CompareTo(x.willDie);
        }
        if (result == 0)
        {
            result = y.getDmg.CompareTo(x.getDmg);
        }
        if (result == 0)
        {
            result = x.mob.PosId.CompareTo(y.mob.PosId);
        }
        return result;
    }
}
