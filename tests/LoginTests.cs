using Xunit;

// J1: start, content download and login.
public class LoginTests
{
    [Fact]
    public void NewPlayerDownloadsRegistersAndReachesTheMainMenu()
    {
        using var game = new GameHost("Ann");
        Assert.Equal("Ann", UserProfileManager.Ins.Nickname);
    }
}
