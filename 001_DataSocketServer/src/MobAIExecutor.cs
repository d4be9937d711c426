using System.Collections.Generic;

/// <summary>
/// A monster's AI: fills the queues of acts the monster performs, on its appearance
/// (PreExeQueue) and in its rounds (ExeQueue).
/// </summary>
public abstract class MobAIExecutor
{
    protected MonsterUI mob;
    protected Queue<MobExeBase> preExeQueue = new Queue<MobExeBase>();
    protected Queue<MobExeBase> exeQueue = new Queue<MobExeBase>();

    public MobAIExecutor(MonsterUI mob)
    {
        this.mob = mob;
    }

    /// <summary>
    /// Filled when read, so the acts' conditions see the monster as it has appeared.
    /// </summary>
    public Queue<MobExeBase> PreExeQueue
    {
        get
        {
            FetchPreList();
            return preExeQueue;
        }
    }

    public Queue<MobExeBase> ExeQueue
    {
        get { return exeQueue; }
    }

    protected abstract void FetchPreList();

    /// <summary>
    /// Queues what the monster does in every round.
    /// </summary>
    public abstract void FetchRoundActionList();

    /// <summary>
    /// Queues what the monster does when its round countdown has run out.
    /// </summary>
    public abstract void FetchExeList();

    public abstract void Reborn();

    public abstract void Die();
}
