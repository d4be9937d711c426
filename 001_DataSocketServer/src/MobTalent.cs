using System;

/// <summary>
/// An aura without end that the monster puts on its targets when it appears.
/// </summary>
[Serializable]
public class MobTalent
{
    public DesName talkMsg;
    public MobTarget mobTarget;
    public MobAuraCreator mobAura;
}
