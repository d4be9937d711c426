using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Mini-game (the match game) and tutorial.
public class PlayTests
{
    // The playground entered from the main menu, its memory and play times short for the test.
    static PlayerGround_Match Enter(GameHost game, int a_playTime)
    {
        game.Run("call PlayGroundEntry EnterMatch");
        Assert.True(game.WaitFor(() => GameHost.Find<PlayerGround_Match>() != null));
        game.Frames(0.3);
        var match = GameHost.Find<PlayerGround_Match>();
        match.MemoryTime = 1;
        match.TotalTime = a_playTime;
        return match;
    }

    static void Start(GameHost game, PlayerGround_Match match)
    {
        game.Run("call PlayerGround_Match Restart");
        Assert.True(game.WaitFor(() => match.Phase == MatchPhase.Play, 10));
    }

    static List<MatchCard> Cards() { return Object.FindObjectsOfType(typeof(MatchCard)).Cast<MatchCard>().Where(c => c.gameObject.activeSelf && c.Stat == MatchCardStat.Hide).ToList(); }

    // Taps two cards as the player does and lets the pair be judged.
    static void Tap(GameHost game, MatchCard a, MatchCard b)
    {
        a.OnClick();
        b.OnClick();
        game.Frames(1.3);
    }

    static PlayGroundScore Score() { return PlayGroundDataManager.Ins.GetScore(PlayGroundType.Match); }

    [Fact]
    public void MatchGameRunsItsPhasesAndSendsTheScore()
    {
        using var game = new GameHost("Pia");
        var match = Enter(game, 4);
        Assert.Equal(MatchPhase.Init, match.Phase);
        Assert.Equal(16, Object.FindObjectsOfType(typeof(MatchCard)).Cast<MatchCard>().Count());
        Start(game, match);

        var cards = Cards();
        Assert.Equal(16, cards.Count);
        var a = cards.First(x => cards.Any(y => y != x && x.IsCombo(y)));
        var b = cards.First(y => y != a && a.IsCombo(y));
        Tap(game, a, b);
        int points = 2 + (a.UData.UColor == UNOColor.FOUR ? 5 : 0) + (b.UData.UColor == UNOColor.FOUR ? 5 : 0);
        Assert.Equal(MatchCardStat.Take, a.Stat);
        Assert.Equal(1, match.CurCombo);
        Assert.Equal(points, match.CurScore);
        var open = Cards()[0];
        open.OnClick();

        // Time runs out: the combo is banked and the score goes to the server, which keeps it as today's best.
        Assert.True(game.WaitFor(() => match.Phase == MatchPhase.End, 10));
        Assert.True(game.WaitFor(() => Score().dailyMax == points + 1));
        Assert.True(match.m_startBtn.activeSelf);

        // The card left open at the end is not kept pending: in the next round a tap shows it.
        Start(game, match);
        open.OnClick();
        Assert.Equal(MatchCardStat.Show, open.Stat);
    }

    static NewbieActiveControl Control(int i) { return GameHost.Find<NewbieUpdateCenter>().m_list[i]; }

    static int Mask() { return NewbieDataManager.Ins.GetNewbieMask(NewbieMaskType.NormalOrder); }

    static void Accept(GameHost game) { GameHost.Find<WarningBoxLine2>().AcceptResponse(); game.Frames(1); }

    [Fact]
    public void TutorialStepsSwitchWithTheirConditionsAndTheFirstBattleStarts()
    {
        using var game = new GameHost("Nina");
        var shown = ((NewbieObjectControl)Control(0)).m_objs[0];
        var button = ((NewbieButtonControl)Control(1)).m_buttons[0];
        var animator = ((NewbieAnimatorControl)Control(2)).m_animator;
        Assert.False(shown.activeSelf);
        Assert.False(button.isEnabled);
        Assert.Equal(0, animator.GetInteger("Step"));

        // The starting card: the second of the list, confirmed; the server gives it and the step is marked.
        int cards = CardManager.Ins.GetCards().Count;
        game.Run("call NewbieInitCard Show\ncall NewbieInitCard OnClickRight\ncall NewbieInitCard OnClickSelect");
        Accept(game);
        Assert.True(game.WaitFor(() => Mask() == 1));
        Assert.True(shown.activeSelf);
        Assert.Equal(1, animator.GetInteger("Step"));
        Assert.False(button.isEnabled);
        Assert.True(game.WaitFor(() => CardManager.Ins.GetCards().Count == cards + 1));
        Assert.Equal(2, CardManager.Ins.GetCards().Last().template);

        // The scripted first battle: a stranger is asked for, then the battle stage with its stage and waves.
        game.Run("call NewbieGoBattle Excute2");
        Assert.True(game.WaitFor(() => IntervalCamera.Instance.stageName == "Battle"));
        Assert.Equal(11, BattleLogManager.Ins.BattleID);
        Assert.Equal(new List<int> { 1 }, BattleLogManager.Ins.m_data.WaveIds);
    }

    [Fact]
    public void PauseAndRowItemsStopTheClockAndRevealARow()
    {
        using var game = new GameHost("Pete");
        var match = Enter(game, 60);
        Start(game, match);

        game.Run("call PlayerGround_Match OnPause");
        Assert.Equal(MatchPhase.Pause, match.Phase);
        Assert.False(match.m_countDown.Doing);
        game.Run("call PlayerGround_Match OnItem");
        Assert.Equal(MatchPhase.Pause, match.Phase);
        game.Run("call PlayerGround_Match OnPause");
        Assert.Equal(MatchPhase.Play, match.Phase);
        Assert.True(match.m_countDown.Doing);

        game.Run("call PlayerGround_Match OnItem");
        Assert.Equal(MatchPhase.Item, match.Phase);
        Assert.True(match.ItemRoot.activeSelf);
        Assert.False(match.m_countDown.Doing);
        game.Run("call MatchItem OnClick");
        Assert.Equal(MatchPhase.Play, match.Phase);
        Assert.Equal(1, match.m_curItem.Number);
        var row = Object.FindObjectsOfType(typeof(MatchCard)).Cast<MatchCard>().Where(c => c.Pos.y == 0).ToList();
        Assert.Equal(4, row.Count);
        Assert.All(row, c => Assert.False(c.UData.Strong));
        Assert.All(Cards(), c => Assert.NotEqual(0, c.Pos.y));

        // With no row item left the item button does nothing.
        game.Run("call PlayerGround_Match OnItem\ncall MatchItem OnClick\ncall PlayerGround_Match OnItem");
        Assert.Equal(0, match.m_curItem.Number);
        Assert.Equal(MatchPhase.Play, match.Phase);
    }

    [Fact]
    public void GivingUpAsksFirstAndAScoreNotAboveTheBestIsNotSent()
    {
        using var game = new GameHost("Gus");
        var match = Enter(game, 2);
        Start(game, match);
        game.Run("call PlayerGround_Match GameOverAndRestart");
        Assert.Equal(MatchPhase.Play, match.Phase);
        Accept(game);
        Assert.Equal(MatchPhase.GiveUp, match.Phase);
        Assert.True(match.m_startBtn.activeSelf);
        Assert.Equal(0, match.CurScore);

        // A round with no pair taken scores nothing: the warning-free end sends no score.
        var log = new StringWriter();
        var out0 = Console.Out;
        Console.SetOut(log);
        try
        {
            Start(game, match);
            Assert.True(game.WaitFor(() => match.Phase == MatchPhase.End, 10));
            game.Frames(1);
        }
        finally { Console.SetOut(out0); }
        Assert.DoesNotContain("UpdatePlayGroundScoreRequest", log.ToString());
        Assert.Equal(0, Score().dailyMax);
    }

    // The server keeps today's best and sends each day tier's gift when a new best first passes it;
    // the reward rows mark the day tiers reached and light the week band the total is in.
    [Fact]
    public void DayTiersPayOnceAndRewardRowsFollowTheScore()
    {
        using var game = new GameHost("Tia");
        var match = Enter(game, 60);
        int gifts = GiftManager.Ins.GetGifts().Count;
        UnityWebRequest.Instance.Post(new UpdatePlayGroundScoreRequest { gameType = PlayGroundType.Match, score = 150 });
        Assert.True(game.WaitFor(() => Score().dailyMax == 150));
        UnityWebRequest.Instance.Post(new UpdatePlayGroundScoreRequest { gameType = PlayGroundType.Match, score = 120 });
        game.Frames(1);
        Assert.Equal(150, Score().dailyMax);
        UnityWebRequest.Instance.Post(new GiftListRequest());
        Assert.True(game.WaitFor(() => GiftManager.Ins.GetGifts().Count == gifts + 1));
        Assert.Contains(GiftManager.Ins.GetGifts(), g => g.index[0] == 3);

        var day = match.RewardRootNormal.GetComponentsInChildren<MatchReward>(true).Single();
        var week = match.RewardRootWeek.GetComponentsInChildren<MatchReward>(true).Single();
        day.UpdateScore(99);
        Assert.False(day.m_get.activeSelf);
        day.UpdateScore(150);
        Assert.True(day.m_get.activeSelf);
        Assert.True(day.m_mask.activeSelf);
        week.UpdateScore(150);
        Assert.True(week.m_mask.activeSelf);
        week.UpdateScore(1000);
        Assert.False(week.m_mask.activeSelf);
        Assert.False(week.m_get.activeSelf);
    }

    [Fact]
    public void SkippingMarksTheStepsAndTheServerKeepsThem()
    {
        using var game = new GameHost("Sid");
        game.Run("call NewbieSkip Excute");
        Assert.Equal(3, Mask());
        Assert.True(((NewbieObjectControl)Control(0)).m_objs[0].activeSelf);
        Assert.True(((NewbieButtonControl)Control(1)).m_buttons[0].isEnabled);
        game.Frames(1);
        NewbieDataManager.Ins.ResetData();
        Assert.Equal(0, Mask());
        NewbieDataManager.Ins.Query();
        Assert.True(game.WaitFor(() => Mask() == 3));
    }

    [Fact]
    public void AStepWaitsForItsConditionAndTheCardIsGivenOnce()
    {
        using var game = new GameHost("Ada");
        var log = new StringWriter();
        var out0 = Console.Out;
        Console.SetOut(log);
        try { game.Run("call NewbieProgress Excute"); game.Frames(0.5); }
        finally { Console.SetOut(out0); }
        Assert.Equal(0, Mask());
        Assert.DoesNotContain("SyncNewbieRequest", log.ToString());

        int cards = CardManager.Ins.GetCards().Count;
        game.Run("call NewbieInitCard OnClickSure");
        Assert.True(game.WaitFor(() => CardManager.Ins.GetCards().Count == cards + 1));
        Assert.Equal(1, Mask());
        game.Run("call NewbieInitCard OnClickSure");
        game.Frames(1.5);
        Assert.Equal(cards + 1, CardManager.Ins.GetCards().Count);

        game.Run("call NewbieProgress Excute");
        Assert.Equal(3, Mask());
        Assert.True(((NewbieButtonControl)Control(1)).m_buttons[0].isEnabled);

        // The first battle without a helper: GameConfig's stage and waves.
        game.Run("call NewbieGoBattle Excute");
        Assert.Equal(11, BattleLogManager.Ins.BattleID);
        Assert.Equal(-1, BattleLogManager.Ins.FriendID);
        Assert.Equal("Battle", IntervalCamera.Instance.stageName);
    }

    [Fact]
    public void ConditionsNeedTheLevelAndAOnceControlSwitchesOnlyOnce()
    {
        using var game = new GameHost("Ona");
        var t1 = new NewbieCondition { m_type = NewbieMaskType.NormalOrder, mask = Int32bitMask.T1 };
        NewbieDataManager.Ins.SetNewbieMask(NewbieMaskType.NormalOrder, 0, false);
        Assert.True(NewbieConditionTest.Test(t1));
        t1.accountLevel = UserProfileManager.Ins.Rank + 1;
        Assert.False(NewbieConditionTest.Test(t1));

        var control = (NewbieObjectControl)Control(0);
        Assert.True(control.m_objs[0].activeSelf);
        control.m_bOnce = true;
        control.NotNeed.Add(new NewbieCondition { m_type = NewbieMaskType.UIEnable1, mask = Int32bitMask.T1 });
        NewbieDataManager.Ins.SetNewbieMask(NewbieMaskType.UIEnable1, 0, false);
        Assert.False(control.m_objs[0].activeSelf);
        Assert.False(control.enabled);
        control.NotNeed.Clear();
        NewbieDataManager.Ins.SetNewbieMask(NewbieMaskType.UIEnable1, 1, false);
        Assert.False(control.m_objs[0].activeSelf);
    }

    // MagicPlane: the pointer and drags typed as the engine's input sends them (the UI camera is pixel-perfect,
    // the screen's centre the board's corner; cells are 100 pixels).
    [Fact]
    public void MagicPlaneDragsMoveRowsAndColumnsAndFullLinesScore()
    {
        using var game = new GameHost("Mia");
        game.Run("call PlayGroundEntry EnterMagicPlane");
        Assert.True(game.WaitFor(() => GameHost.Find<MagicPlane>() != null));
        game.Frames(0.3);
        var plane = GameHost.Find<MagicPlane>();
        Assert.False(GameHost.Find<PlayerGround_Match>().gameObject.activeSelf);
        var cells = plane.GetComponentsInChildren<MagicCell>(true).Where(c => c != plane.prefab).ToList();
        Assert.Equal(16, cells.Count);
        Assert.Equal(16, cells.Select(c => c.Row * 4 + c.Col).Distinct().Count());
        Func<List<(int, int)>> grid = () => cells.Select(c => (c.Col, c.Row)).ToList();
        var before = grid();

        // A press on row 1 and a drag of 130 pixels to the right: the row moves one column (the last wraps) and settles.
        game.Run("call Input set_mousePosition 610,790\ncall MagicPlane OnDrag 30,5\ncall MagicPlane OnDrag 100,0\ncall MagicPlane OnDragEnd");
        for (int i = 0; i < 16; i++) Assert.Equal(before[i].Item2 == 1 ? ((before[i].Item1 + 1) % 4, 1) : before[i], grid()[i]);
        Assert.Single(cells.Select(c => c.transform.localPosition - new Vector3(c.Col * 100, c.Row * 100)).Distinct());

        // Column 0 dragged down a cell; then a drag equal on both axes moves nothing.
        before = grid();
        game.Run("call Input set_mousePosition 410,690\ncall MagicPlane OnDrag 0,-100\ncall MagicPlane OnDragEnd");
        for (int i = 0; i < 16; i++) Assert.Equal(before[i].Item1 == 0 ? (0, (before[i].Item2 + 3) % 4) : before[i], grid()[i]);
        before = grid();
        game.Run("call MagicPlane OnDrag 20,20\ncall MagicPlane OnDrag -40,40\ncall MagicPlane OnDragEnd");
        Assert.Equal(before, grid());

        // Row 0 one colour, column 0 one power, no other line: both score (they share a cell), their cells get new data.
        foreach (var c in cells)
            c.UData = new UNOData { UColor = (UNOColor)(1 << (c.Row == 0 ? 0 : (c.Row + c.Col) % 4)), Power = (UNOPower)(c.Col == 0 ? 0 : (c.Row + c.Col) % 4) };
        var lines = cells.Where(c => c.Row == 0 || c.Col == 0).ToList();
        var old = lines.Select(c => c.UData).ToList();
        game.Run("call MagicPlane Calc");
        Assert.False(plane.collider2D.enabled);
        Assert.True(game.WaitFor(() => plane.collider2D.enabled, 10));
        Assert.True(int.Parse(plane.scoreLabel.text) >= 2);
        Assert.NotEqual(old, lines.Select(c => c.UData).ToList());
        game.Run("call MagicPlane Restart");
        Assert.Equal("0", plane.scoreLabel.text);
    }
}
