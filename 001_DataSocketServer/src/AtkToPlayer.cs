/// <summary>
/// One hit on the player. Subclasses turn srcDmg into finalDmg in CalcDamage; BattleData takes
/// the damage through CalcDmg.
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

    public AtkToPlayer(HeroFaith dmgFaith, int dmg)
    {
        this.dmgFaith = dmgFaith;
        srcDmg = dmg;
        finalDmg = dmg;
    }

    protected abstract void CalcDamage();

    /// <summary>
    /// Scales the damage by factor; a fixed hit keeps its damage.
    /// </summary>
    public virtual void DamageReduce(float factor)
    {
    }

    /// <summary>
    /// Works out the damage once and returns it; FinalDmg keeps it afterwards.
    /// </summary>
    public int CalcDmg()
    {
        CalcDamage();
        return finalDmg;
    }

    public HeroFaith DmgFaith
    {
        get { return dmgFaith; }
    }

    public int FinalDmg
    {
        get { return finalDmg; }
    }
}
