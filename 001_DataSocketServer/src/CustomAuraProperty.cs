/// <summary>
/// A custom aura's live part: while written, each note of the setting's timing runs the effects
/// for the owner and then calls onExe, which lets an aura count its uses.
/// </summary>
public class CustomAuraProperty
{
    public NormallCallback onExe;

    CustomAuraSetting setting;
    HeroParam owner;

    public CustomAuraProperty(CustomAuraSetting setting, HeroParam owner)
    {
        this.setting = setting;
        this.owner = owner;
    }

    public void WriteNote()
    {
        EnumEventListener<PSNote>.Ins.WriteNote(setting.timing, Execute);
    }

    public void CancelNote()
    {
        EnumEventListener<PSNote>.Ins.EraseNote(setting.timing, Execute);
    }

    void Execute(params object[] objs)
    {
        foreach (InstantEffect effect in setting.effects)
        {
            if (effect != null)
            {
                effect.Execute(owner);
            }
        }
        if (onExe != null)
        {
            onExe();
        }
    }
}
