using UnityEngine;

/// <summary>
/// A hero's place on the battle board: the hero's parameters and its active-skill executor.
/// </summary>
public class HeroUI : MonoBehaviour
{
    [HideInInspector]
    public HeroParam heroParam;

    [HideInInspector]
    public ASExecutor asExe;

    /// <summary>
    /// A tap launches the hero's skill when it is ready, else opens the hero's status.
    /// </summary>
    public void OnClick()
    {
        EnumEventListener<WhatsUpNote>.Ins.Call(asExe != null && asExe.CanLaunch()
            ? WhatsUpNote.CLICK_LAUNCH_SKILL : WhatsUpNote.OPEN_SKILL_DIALOG, this);
    }

    void OnDestroy()
    {
        heroParam = null;
        asExe = null;
    }
}
