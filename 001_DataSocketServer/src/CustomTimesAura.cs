/*
 * Lasts a number of executions rather than rounds. Each run of its CustomAuraProperty calls
 * CheckIfEnd, which lowers times and refreshes the icon. When times reaches zero, CheckIfEnd ends
 * the aura and removes it from its set at once. The same count is what ActiveRound shows and what
 * the tracer saves and restores.
 */
using UnityEngine;
using CmdType = CmdDefine.CmdType;

public class CustomTimesAura : TeamAura
{

    public CustomAuraProperty customP;
    public bool isBuff;
    public int times;   // how many times will atk or heal execute. after rounds clear hp, dead<NOT CALL END HERE!>

    public CustomTimesAura() {}

    ~CustomTimesAura()
    {
        customP = null;
    }

    /// <summary>
    /// The remaining executions are shown in place of rounds.
    /// </summary>
    public override int ActiveRound
    {
        get
        {
            return times;
        }
    }

    public override Color RoundColor
    {
        get
        {
            return Color.green;   //把它變綠色好區別, 之後依照動畫方案看可以用沙漏別的符號
        }
    }

    protected override void Begin()
    {
        // onExe is hooked before WriteNote, so every execution after registration reaches
        // CheckIfEnd.
        customP.onExe = CheckIfEnd;// This is the magic.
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

    private void CheckIfEnd()
    {
        times--;

        if (iconList != null) iconList.UpdateRound(this);

        // Only an exact zero ends the aura, which is why the creator rejects counts below 1.
        if (times == 0)
        {
            CallEnd();
            // Remove deletes the entry immediately, unlike the WaitRemove used by round expiry.
            auraSet.Remove(GroupId);
        }
    }

    /// <summary>
    /// customData is the string written by TracerCustomData; int.Parse throws on anything that is
    /// not an integer.
    /// </summary>
    public override void RecoverTracerCustomData(string customData)
    {
        times = int.Parse(customData);
    }

    protected override void TracerCustomData()
    {
        auraTracer.customData = times.ToString();
    }
}
