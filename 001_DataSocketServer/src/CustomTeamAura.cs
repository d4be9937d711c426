/*
 * Hands its whole effect to a CustomAuraProperty: Begin registers it with WriteNote, End undoes
 * that with CancelNote, and isBuff is reported as set.
 */
using CmdType = CmdDefine.CmdType;

public class CustomTeamAura : TeamAura
{
    public CustomAuraProperty customP;
    public bool isBuff;

    public CustomTeamAura() {}

    ~CustomTeamAura(){
        customP = null;
    }

    protected override void Begin()
    {
		
        customP.WriteNote();
    }

    protected override void End()
    {
		
        customP.CancelNote();
    }

    public override bool IsBuff()
    {
        return isBuff;
    }

}
