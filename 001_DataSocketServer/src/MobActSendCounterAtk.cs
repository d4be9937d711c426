/// <summary>
/// The monster's strike back for atkDmg fixed points, queued by its counterattack aura.
/// </summary>
public class MobActSendCounterAtk : MobExeBase
{
    public int atkDmg;

    public override bool CanExe(MonsterUI mob)
    {
        return mob.Alive;
    }

    public override void PlayEffect(MonsterUI mob)
    {
        mob.PlayEffect(mob.Template.AtkEffectId);
    }

    protected override void DoActions(MonsterUI mob)
    {
        mob.SendCounterAtk(atkDmg);
    }
}
