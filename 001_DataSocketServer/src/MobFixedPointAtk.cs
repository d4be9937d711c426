/// <summary>
/// A hit of a set number of points, with no faith: the player's damage reductions do not touch it.
/// </summary>
public class MobFixedPointAtk : AtkToPlayer
{
    public MobFixedPointAtk(int dmg) : base(HeroFaith.NONE, dmg)
    {
    }

    protected override void CalcDamage()
    {
        finalDmg = srcDmg;
    }
}
