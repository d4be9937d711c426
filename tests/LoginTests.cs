/*
 * Drives the login flow through GameHost: a host built with a nickname comes up as that registered
 * player, Run executes scripted "call Type Method args" lines, WaitFor waits for a condition with
 * an optional limit, and Find returns a live component. The tests cover a second start logging the
 * same account back in, the nickname length check and renaming and changing the leader from the
 * main menu.
 */
using Xunit;

// Start, content download and login; main menu.
public class LoginTests
{
    [Fact]
    public void NewPlayerRegistersAndTheNextStartLogsTheSamePlayerIn()
    {
        using var game = new GameHost("Ann");
        Assert.Equal("Ann", UserProfileManager.Ins.Nickname);
        int invite = UserProfileManager.Ins.InviteCode;

        // After Restart the test replays the download, waits for its progress to reach 1, and only
        // then runs the register check.
        game.Restart();
        game.Run("call LoginUITrigger DoDownload");
        Assert.True(game.WaitFor(() => DataManager.instance.GetDonePrc() >= 1f, 60));
        game.Run("call LoginUITrigger JudgeRegister");
        Assert.True(game.WaitFor(() => GameHost.Find<MainUIManager>() != null, 60));
        Assert.Equal("Ann", UserProfileManager.Ins.Nickname);
        // An unchanged invite code shows the existing account was logged in rather than a new one
        // registered.
        Assert.Equal(invite, UserProfileManager.Ins.InviteCode);
    }

    [Fact]
    public void NicknameMustHaveOneToEightCharacters()
    {
        using var game = new GameHost();
        var login = GameHost.Find<LoginUITrigger>();
        game.Run("call LoginUITrigger JudgeNickname \"\"");
        Assert.False(login.m_nameBtn.isEnabled);
        // Nine characters, one past the upper bound of eight.
        game.Run("call LoginUITrigger JudgeNickname 123456789");
        Assert.False(login.m_nameBtn.isEnabled);
        game.Run("call LoginUITrigger JudgeNickname Bo");
        Assert.True(login.m_nameBtn.isEnabled);
    }

    [Fact]
    public void MainMenuShowsTheProfileAndRenamesAndChangesTheLeader()
    {
        using var game = new GameHost("Cid");
        var menu = GameHost.Find<MainUIManager>();
        Assert.Equal("Cid", menu.m_nickNameLabel[0].text);

        game.Run("call MainUIManager OnOpenRename\ntype MainUIManager.m_inputNim Dee\ncall MainUIManager OnRenameSure");
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.Nickname == "Dee"));
        Assert.Equal("Dee", menu.m_nickNameLabel[0].text);

        int leader = CardManager.Ins.GetCards().Find(c => c.id != UserProfileManager.Ins.UseCard).id;
        game.Run("call MainUIManager OnChangeLeader\ncall MainUIManager OnHandleChangeLeader CardManager.m_data.m_cards[" + CardManager.Ins.GetCards().FindIndex(c => c.id == leader) + "]");
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.UseCard == leader));
    }
}
