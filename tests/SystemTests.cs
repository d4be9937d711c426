/*
 * Drives a running game through GameHost scripts and direct calls, then checks what each path
 * leaves behind: saved prefs and files, label texts, coin counts, recorded callbacks and server
 * answers. Three helpers are shared: Box finds the dynamic warning panel by name, Text reads a
 * label, and Tap runs a button's onClick list directly. Tests that change global config or the
 * server URL keep the old values and put them back in a finally block, so the change ends with the
 * test. Each test disposes its own GameHost when its using block ends.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Settings, help, sign-in bonus, back key and stamina; ads and announcements; warning
// boxes; NetworkCore.SendRequest.
public class SystemTests
{
    /// <summary>
    /// GameObject.Find only returns active objects, so this is null while no warning is showing;
    /// callers then cast the result to the box subtype they expect.
    /// </summary>
    static MessageBox Box() { return GameObject.Find("Warning_Pannel_Dynamic")?.GetComponent<MessageBox>(); }
    static string Text(Transform t) { return t.GetComponent<UILabel>().text; }
    /// <summary>
    /// Runs the button's onClick delegates at once, the same handlers a tap would reach.
    /// </summary>
    static void Tap(Transform button) { EventDelegate.Execute(button.GetComponent<UIButton>().onClick); }

    [Fact]
    public void SettingsPersistAndReDownloadAsksFirst()
    {
        using var game = new GameHost("Sid");
        var settings = GameHost.Find<SettingManager>();
        // The fallback "0" makes this fail if the key was never written, so it checks that
        // notifications start switched on.
        Assert.Equal("1", PlayerPrefs.GetString("NotificationOn", "0"));
        game.Run("call SettingManager BtnRecTrigger\ncall SettingManager.m_SEBar set_value 0.25\ncall SettingManager BtnSETrigger");
        Assert.True(settings.m_RecOff.activeSelf);
        // Reads the JSON file on disk, so the toggle must have been written out, not only held in
        // memory; the value appears there in its stored form "s0".
        Assert.Contains("\"NotificationOn\":\"s0\"", File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.json")));
        // The volume is kept as a string; the fallback "1" would fail the check if the slider's
        // 0.25 had not been saved.
        Assert.Equal(0.25f, Convert.ToSingle(PlayerPrefs.GetString("SEVolume", "1")));

        // Re-download asks first; cancelling keeps the downloaded list.
        game.Run("call SettingManager OnReDownload");
        // The cast expects the one-line box; a box of another type would throw
        // InvalidCastException here.
        var box = (WarningBoxLine1)Box();
        Assert.Equal("Download all content again?", Text(box.m_line1));
        Tap(box.m_reject);
        Assert.False(box.gameObject.activeSelf);
        Assert.True(File.Exists(Path.Combine(game.Data, "filelist.txt")));
    }

    [Fact]
    public void HelpPagesTurnAndWrap()
    {
        using var game = new GameHost("Hal");
        var help = GameHost.Find<HelpManager>();
        // Exactly one page label is active at a time; Single throws if none or several are, so
        // paging must hide every other page.
        string Page() { return help.m_tipPanel.GetComponentsInChildren<UILabel>().Single(l => l.gameObject.activeInHierarchy).text; }
        game.Run("call HelpTipTrigger Excute");
        Assert.True(help.m_tipPanel.activeSelf);
        Assert.Equal((1, 2, "Tap cards to attack."), (help.m_curPage.Number, help.m_maxPage.Number, Page()));
        game.Run("call HelpManager OnNext");
        Assert.Equal((2, "Train cards to make them strong."), (help.m_curPage.Number, Page()));
        // Next on the last page (2 of 2) wraps round to page 1.
        game.Run("call HelpManager OnNext");
        Assert.Equal(1, help.m_curPage.Number);
        // Pre on page 1 wraps back to page 2; Close hides the panel but keeps that page number.
        game.Run("call HelpManager OnPre\ncall HelpManager Close");
        Assert.Equal(2, help.m_curPage.Number);
        Assert.False(help.m_tipPanel.activeSelf);
    }

    // Both sides' bonus windows (the client's GameConfig and the server stand-in's).
    static void KpWindows(List<string> a_times, float a_delay)
    {
        DataManager.Config.KP_Time = a_times;
        DataManager.Config.KP_delay_seconds = a_delay;
        // Config is a static field, hence GetValue(null); it is found by type name in the server
        // assembly, so client and server judge the same window.
        var config = (JsonNode)Type.GetType("Game, GameServer").GetField("Config").GetValue(null);
        config["KP_Time"] = new JsonArray(a_times.Select(t => (JsonNode)t).ToArray());
        config["KP_delay_seconds"] = (double)a_delay;
    }

    [Fact]
    public void SignInBonusIsTakenWhenDueAndOnce()
    {
        using var game = new GameHost("Kip");
        var kp = GameHost.Find<GetKPManager>();
        // Kept so the finally block can restore the shared config for later tests.
        var times = DataManager.Config.KP_Time;
        float delay = DataManager.Config.KP_delay_seconds;
        int keys = UserProfileManager.Ins.GetCoin(CoinDef.KP);
        try
        {
            // A one-second window from 23:59:59 is expected to be closed, so the take button stays
            // hidden.
            KpWindows(new List<string> { "23:59:59" }, 1);
            game.Run("call GetKPManager OnQuerySign");
            Assert.False(kp.m_takeBtn.gameObject.activeSelf);
            // A window from midnight lasting 86400 seconds spans the whole day, so the bonus is
            // open whatever the time.
            KpWindows(new List<string> { "00:00" }, 86400);
            game.Run("call GetKPManager OnQuerySign");
            Assert.True(kp.m_takeBtn.gameObject.activeSelf);
            Assert.Equal("Bonus open: take it now", kp.m_info.label.text);

            game.Run("call GetKPManager OnClickGet");
            Assert.True(game.WaitFor(() => UserProfileManager.Ins.GetCoin(CoinDef.KP) == keys + 1), "bonus keys");
            game.Frames(0.3);
            Assert.Equal("You took the bonus keys.", Text(((WarningBoxLine1)Box()).m_line1));
            Assert.Equal("Bonus taken", kp.m_info.label.text);
            Assert.False(kp.m_takeBtn.gameObject.activeSelf);

            // A second tap sends nothing: the window is taken.
            game.Run("call GetKPManager OnClickGet");
            // Half a second leaves room for any reply; the key count staying at keys + 1 shows
            // that no second grant came.
            game.Frames(0.5);
            Assert.Equal(keys + 1, UserProfileManager.Ins.GetCoin(CoinDef.KP));
        }
        finally { KpWindows(times, delay); }
    }

    [Fact]
    public void BackKeyRunsTheLastCallbackElseAsksToQuit()
    {
        using var game = new GameHost("Bo");
        var ran = new List<string>();
        EventDelegate.Callback a = () => ran.Add("a"), b = () => ran.Add("b");
        BackButtonCenter.Ins.Add(a);
        BackButtonCenter.Ins.Add(b);
        // Escape runs the most recently added callback (b); after b is removed the next Escape
        // runs a, so the log reads b then a.
        game.Run("call Input PressKey Escape\nwait 0.2");
        BackButtonCenter.Ins.Remove(b);
        game.Run("call Input PressKey Escape\nwait 0.2");
        Assert.Equal(new[] { "b", "a" }, ran);

        BackButtonCenter.Ins.Remove(a);
        // With no callbacks registered, Escape falls back to the quit box, and only its accept
        // button sets quitRequested.
        game.Run("call Input PressKey Escape\nwait 0.2");
        Assert.Equal("Quit the game?", Text(((WarningBoxLine1)Box()).m_line1));
        Assert.False(Application.quitRequested);
        Tap(Box().m_accept);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void StaminaSyncTakesTheServersAP()
    {
        using var game = new GameHost("Ap");
        int ap = UserProfileManager.Ins.GetCoin(CoinDef.AP);
        UserProfileManager.Ins.ForceSetAP(ap - 5, 0);
        // Resuming the app starts the stamina sync, which replaces the local value (lowered by 5)
        // with the server's ap.
        game.Run("call MainUIManager OnApplicationPause false");
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.GetCoin(CoinDef.AP) == ap), "AP synced");
    }

    [Fact]
    public void AdsAndAnnouncementReachTheGame()
    {
        using var game = new GameHost("Ada");
        // TakeLast(3) checks only the final three recorded calls, in order.
        Assert.Equal(new[] { "setAppsFlyerKey YOUR_APPSFLYER_DEV_KEY", "setAppID YOUR_APP_ID", "trackAppLaunch" }, AppsFlyer.Calls.TakeLast(3));

        // A watched ad: the loading mark shows until the ad closes, then the server counts it.
        var amounts = new List<int>();
        // Records the amount of each ad reply; it is unregistered further down so it does not
        // outlive this test.
        ResponseCallback got = json => amounts.Add(JsonConverter.ToObject<ADReturnResponse>(json).amount);
        WebResponseDispatcher.Register("ADReturnResponse", got);
        var sweep = GameHost.Find<StageManager>().m_sweepResult;
        game.Run("call StageManager OpenAd");
        Assert.True(sweep.adLoading.activeSelf);
        Assert.True(game.WaitFor(() => amounts.Count == 1), "ad return");
        Assert.Equal(1, amounts[0]);
        Assert.False(sweep.adLoading.activeSelf);

        // No ad to load: the fail callback clears the mark and nothing is sent.
        GoogleMobileAdsManager.Ins.m_interstitialUnitId = "";
        // With the unit id emptied the load fails; after half a second the loading mark must be
        // off and amounts must still hold its single entry.
        game.Run("call StageManager OpenAd\nwait 0.5");
        Assert.False(sweep.adLoading.activeSelf);
        Assert.Single(amounts);
        WebResponseDispatcher.UnRegister("ADReturnResponse", got);

        // The announcement loads from the server setting, shows, and a page message closes it.
        bool closed = false;
        // Added before the page is shown so the close message can be observed.
        UniWebViewManager.Ins.onCloseWebView.Add(new EventDelegate(() => closed = true));
        game.Run("call UniWebViewManager ShowAnnoucement");
        var view = GameHost.Find<UniWebView>();
        // The page address is built from the server address plus a static path.
        Assert.Equal(GameHost.Server + "static/ANNOUNCEMENT.html", view.loadedUrl);
        Assert.True(view.shown);
        view.ReceiveMessage("close");
        Assert.True(closed);
        Assert.False(view.shown);
    }

    [Fact]
    public void InAppHandlerAcceptsOnlyItsTestSku()
    {
        var handler = new GoogleMobileAdsHandler();
        // Only this product id passes; any other id, such as this gem pack, is refused.
        Assert.True(handler.IsValidPurchase("android.test.purchased"));
        Assert.False(handler.IsValidPurchase("gems_10"));
    }

    [Fact]
    public void WarningBoxesShowTableTextsAndRunTheirCallbacks()
    {
        using var game = new GameHost("Wes");
        var ran = new List<string>();
        // Every text comes from a table category and tag; the assertion below fixes what they
        // resolve to.
        WarningSystem.Instance.ShowWarningMessageYesNo(TextCategory.SystemMsg, "CHARGE_CHECK_Title", TextCategory.SystemMsg, "NOT_ENOUGH", TextCategory.MainUI, "COIN_KP", () => ran.Add("yes"), () => ran.Add("no"));
        var box = (WarningBoxLine2)Box();
        Assert.Equal(("Check", "Not enough coins.", "Keys", "OK", "Cancel"), (Text(box.m_title.Find("Label")), Text(box.m_line1), Text(box.m_line2), Text(box.m_accept.Find("Label")), Text(box.m_reject.Find("Label"))));
        // A yes/no box keeps its single sure button hidden.
        Assert.False(box.m_sure.gameObject.activeSelf);
        Tap(box.m_reject);
        Assert.Equal(new[] { "no" }, ran);
        Assert.False(box.gameObject.activeSelf);
        // The same panel is reused, so box still refers to the shown box; null leaves the second
        // line empty.
        WarningSystem.Instance.ShowWarningMessageYesNo("Title", "Sure?", null, () => ran.Add("yes"), () => ran.Add("no"));
        Tap(box.m_accept);

        // The one-button boxes: retry, and a plain message whose second line is cleared.
        WarningSystem.Instance.ShowWarningMessageRetry(TextCategory.SystemMsg, "ERROR", TextCategory.SystemMsg, "NOT_SYNC", a_accept: () => ran.Add("retry"));
        Assert.Equal(("Retry", ""), (Text(box.m_sure.Find("Label")), Text(box.m_line2)));
        Tap(box.m_sure);
        // Tag "3" is looked up in the ErrorCode table, giving the name-length message.
        WarningSystem.Instance.ShowWarningMessage(TextCategory.SystemMsg, "ERROR", TextCategory.ErrorCode, "3");
        Assert.Equal(("Error", "The name must be 1 to 8 characters.", "OK"), (Text(box.m_title.Find("Label")), Text(box.m_line1), Text(box.m_sure.Find("Label"))));
        Tap(box.m_sure);
        // Each box ran only the callback of the button tapped, in tap order.
        Assert.Equal(new[] { "no", "yes", "retry" }, ran);

        // A screen's own warning: its scene texts are NOTICE and "<Owner>.<field>".
        WarningSystem.Instance.ShowWarningMessage(GameHost.Find<CardBagManager>().m_skFullsMsg);
        Assert.Equal(("Notice", "The skill is already at its highest level."), (Text(box.m_title.Find("Label")), Text(box.m_line1)));

        // A hint shows on its board, then the box flips to the next hint.
        WarningSystem.Instance.ShowHint(TextCategory.SystemMsg, "ERROR", TextCategory.SystemMsg, "NOT_SYNC");
        WarningSystem.Instance.ShowHint("Two", "second");
        var hint = GameObject.Find("UI Root").transform.Find("DynamicHintBox").GetComponent<HintBox>();
        var board = hint.m_boards[0];
        Assert.Equal(("Error", "Data is out of date. Please try again."), (board.m_title.text, board.m_content.text));
        // Waits up to five seconds for the second board to show and the first one to hide.
        Assert.True(game.WaitFor(() => hint.m_boards[1].gameObject.activeInHierarchy && !board.gameObject.activeSelf, 5), "flipped");
        Assert.Equal("Two", hint.m_boards[1].m_title.text);
    }

    [Fact]
    public void SendRequestPostsToItsSettingOrGivesEmpty()
    {
        using var game = new GameHost();
        Assert.StartsWith(GameHost.Server, NetworkCore.serverURL);
        // SendRequest posts synchronously and returns the raw reply text, parsed here as JSON.
        string answer = NetworkCore.SendRequest("{\"protocol\":\"TouchServerRequest\",\"ver\":1}");
        var json = JsonNode.Parse(answer);
        Assert.Equal(("TouchServerResponse", true), ((string)json["protocol"], (bool)json["Success"]));

        string url = NetworkCore.serverURL;
        // Port 1 on loopback makes the post fail; SendRequest then returns an empty string instead
        // of throwing, and finally restores the real URL.
        NetworkCore.serverURL = "http://127.0.0.1:1/networkHandler.php";
        try { Assert.Equal(string.Empty, NetworkCore.SendRequest("{\"protocol\":\"TouchServerRequest\"}")); }
        finally { NetworkCore.serverURL = url; }
    }

    [Fact]
    public void QuitHintPausesTheGameAndBackResumesAndCallsBack()
    {
        using var game = new GameHost("Qin");
        game.Run("call Application LoadLevel Battle");
        // Half a second lets the battle scene load before its DialogCaller is looked up.
        game.Frames(0.5);
        var hint = GameHost.Find<DialogCaller>().quitHint;
        bool back = false;
        hint.onHide = () => back = true;
        // Showing the hint stops game time (timeScale 0); Back must hide it, run onHide and set
        // time going again.
        hint.Show();
        Assert.Equal(0f, Time.timeScale);
        game.Run("call DialogCaller.quitHint Back");
        Assert.True(game.WaitFor(() => back && !hint.gameObject.activeSelf, 5));
        Assert.True(Time.timeScale > 0f);
    }

    // Every text the screens and their prefabs name (their warnings' and labels' table keys) is in
    // the shipped tables.
    [Fact]
    public void EveryTextTheScreensNameIsInTheTables()
    {
        using var game = new GameHost("Tex");
        var missing = new List<string>();
        void Check(string a_where, object a_text)
        {
            // Check recurses: a warning checks its title, content and sub-content, a list checks
            // each DesName, and a DesName with a non-empty tag counts as missing when the table
            // returns an empty string.
            if (a_text is UIWarningMsg m) { Check(a_where, m.title); Check(a_where, m.content); Check(a_where, m.sub_content); }
            else if (a_text is IEnumerable<DesName> l) foreach (var d in l) Check(a_where, d);
            else if (a_text is DesName d && d.m_nameStrTag != "" && StringTableManager.Instance.GetString(d.m_category, d.m_nameStrTag) == "")
                missing.Add(a_where + ": " + d.m_category + " " + d.m_nameStrTag);
        }
        // true includes inactive children; Distinct drops components reached through more than one
        // scene object, and each field is labelled by owner type and field name.
        foreach (var c in Player.Scene.Objects.SelectMany(o => o.GetComponentsInChildren<MonoBehaviour>(true)).Distinct())
            foreach (var f in Player.Scene.Fields(c.GetType())) Check(c.GetType().Name + "." + f.Name, f.GetValue(c));
        // All missing keys are gathered first, so one failure lists every gap.
        Assert.Empty(missing);
    }
}
