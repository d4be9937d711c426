using UnityEngine;

/// <summary>
/// What a given-up battle shows (QuitGameHint.Quit through DialogCaller.ShowInviteFriend); closing
/// it goes back to the main menu.
/// </summary>
public class InviteFriendDialog : BaseDialog
{
    protected override void ClearAll()
    {
    }

    public void Close()
    {
        Hide();
        BattleLogic.Ins.BackToMain();
    }
}
