/// <summary>
/// One hit on the player. Subclasses turn srcDmg into finalDmg in CalcDamage, which runs once, at
/// the first read of FinalDmg.
/// </summary>
public abstract class AtkToPlayer
{
    /// <summary>
    /// A counterattack, which the player's strike-back auras do not answer.
    /// </summary>
    public bool counterAtk;
    /// <summary>
    /// Goes straight to HP, past the player's shield.
    /// </summary>
    public bool ignoreShield;

    protected HeroFaith dmgFaith;
    protected int srcDmg;
    protected int finalDmg;

    private bool calculated;

    public AtkToPlayer(HeroFaith dmgFaith, int dmg)
    {
        this.dmgFaith = dmgFaith;
        srcDmg = dmg;
    }

    protected abstract void CalcDamage();

    /// <summary>
    /// Scales the damage by factor; a fixed hit keeps its damage.
    /// </summary>
    public virtual void DamageReduce(float factor)
    {
    }

    /// <summary>
    /// The hit's damage, worked out at the first call (or read of FinalDmg).
    /// </summary>
    public int CalcDmg()
    {
        return FinalDmg;
    }

    public HeroFaith DmgFaith
    {
        get { return dmgFaith; }
    }

    public int FinalDmg
    {
        get
        {
            if (!calculated)
            {
                calculated = true;
                CalcDamage();
            }
            return finalDmg;
        }
    }
}
