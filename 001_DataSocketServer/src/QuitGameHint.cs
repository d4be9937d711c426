/*
 * Shows a quit confirmation that plays a warning sound and pauses the game. Quit finishes the
 * battle recovery and opens the friend invite once the hide tween ends, while Back hides the
 * dialog and calls onHide.
 */
using UnityEngine;

public class QuitGameHint : BaseDialog
{
    public NormallCallback onHide;

    protected override void ClearAll()
    {
        onHide = null;
    }

    protected override void ShowStuff()
    {
        SoundManager.Ins.Play(DataManager.Config.SEWarning);
        Utility.GamePause();
    }

    protected override void HideStuff()
    {
        Utility.GameContinue();
    }

    public void Quit()
    {
        BattleRecover.Ins.Finish();

        Hide();
        Invoke("ShowInvite", showTween.duration);
    }

    private void ShowInvite()
    {
        DialogCaller.Ins.ShowInviteFriend();
    }

    public void Back()
    {
        Hide();
        // The callback fires 0.1 seconds before the hide tween's duration runs out.
        Invoke("Callback", showTween.duration - 0.1f);
    }

    void Callback()
    {
        if (onHide != null)
        {
            onHide();
        }
    }
}
