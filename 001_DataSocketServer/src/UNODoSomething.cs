/// <summary>
/// Something done to each picked card, one card every Intreval seconds, with a sound at the start.
/// </summary>
public abstract class UNODoSomething
{
    public float Intreval = 0.1f;

    public virtual void PlaySound()
    {
        SoundManager.Ins.Play(DataManager.Config.SETapCard);
    }

    public abstract void Execute(UNOCard card);

    public virtual void End() { }
}
