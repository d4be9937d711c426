/*
 * Runs a timed memory pair-matching game on a Widgth × Height grid of MatchCards, moving through
 * phases with SetPhase. Init builds the cards, the daily and weekly reward rows, and one item
 * button per row. Restart leads into Memory, where RandAndMemory deals the cards face up for a
 * MemoryTime countdown; OnCountTick then starts Play, with every card hidden, for TotalTime. OnTap
 * collects two cards, and OnTapHandle judges them after RecoverTime, updating CurTake, CurCombo,
 * CurScore and m_curLeft. The game ends on timeout, on a cleared board or when no pair is left;
 * GameOver then adds bonuses, may post a new daily best, and plays the result count-up through
 * ResultPlay.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerGround_Match : MonoBehaviour {
    //define
    [Header("Define")]
    public int Widgth;
    /// <summary>
    /// Widgth and Height set the grid size; the board is cleared when CurTake reaches Widgth ×
    /// Height. Item is the number of row reveals granted per game.
    /// </summary>
    public int Height;
    public int Item;
    public MatchDirection Gravity;
    /// <summary>
    /// Per-index counts of how many dealt cards may use each power and each color. Each card uses
    /// up one of each, so each list must sum to at least Widgth × Height, or the dealing search in
    /// RandAndMemory never ends.
    /// </summary>
    public List<int> Powers;
    public List<int> Colors;

    //current statu
    [Header("Statue")]
    public MatchPhase Phase;
    public int CurTake;
    public int CurCombo;
    public int CurScore;
    /// <summary>
    /// Time bonus: three points per second remaining when the board ends early, and zero on
    /// timeout.
    /// </summary>
    private int CurLeftTime;

    //params
    [Header("Params")]
    public GameObject m_cardPrefab;
    public GameObject m_itemPrefab;
    public GameObject m_rewardPrefab;
    public GameObject Root;
    public GameObject RewardRoot;
    public GameObject RewardRootNormal;
    public GameObject RewardRootWeek;
    public GameObject ItemRoot;

    public GameObject m_startBtn;
    public GameObject m_pauseObj;

    public SpriteTime m_timer;
    public TweenSlider m_timeBar;
    public CountDown m_countDown;

    public SpriteNumberEx m_maxScore;
    public SpriteNumberEx m_curScore;
    public SpriteNumberEx m_stackScore;
    public SpriteNumberEx m_curCombo;
    public SpriteNumberEx m_curItem;

    public UIWarningMsg m_gameOverAndRestart;

    [Header("Animation")]
    public UITweener m_memoryTween;
    public UITweener m_playTween;
    public UITweener m_comboTween;
    public UITweener m_resultTween;
    public List<RunNumber> m_resultRunNumber;

    /// <summary>
    /// All cards in creation order. RandAndMemory addresses them as iHeight * Widgth + iWidth,
    /// which still visits every index exactly once.
    /// </summary>
    private List<MatchCard> m_cards = new List<MatchCard>();

    private List<MatchItem> m_items = new List<MatchItem>();

    /// <summary>
    /// At most two face-up cards waiting to be judged.
    /// </summary>
    private List<MatchCard> m_curMatch = new List<MatchCard>();

    /// <summary>
    /// Cards not yet taken; this list drives the clear bonus and the end-of-game pair check.
    /// </summary>
    private List<MatchCard> m_curLeft = new List<MatchCard>();

    private List<MatchReward> m_rewards = new List<MatchReward>();
    private List<MatchReward> m_rewardweeks = new List<MatchReward>();

    //config
    public float RecoverTime = 1.0f;
    /// <summary>
    /// RecoverTime is the delay in seconds before a flipped pair is judged. MemoryTime and
    /// TotalTime are the countdown lengths of the two phases, and they also scale the time bar.
    /// </summary>
    public int MemoryTime = 10;
    public int TotalTime = 80;

    public GameObject[] m_timeLabelObjs;


    void Start () {
        UIEffectCenter.Ins.PlayOnWorldPos(UIEffectTiming.TAP_CARD,new Vector3(5000,0,0));
        SetPhase(MatchPhase.Init);
    }
	
	void FixedUpdate () {

    }

    private void Init() {
        for (int iWidth = 0; iWidth < Widgth; iWidth++) {
            for (int iHeight = 0; iHeight < Height; iHeight++) {
                // Each card places itself through its own MoveTo; the power and color given here
                // are replaced when RandAndMemory deals.
                GameObject t_cardObj = Instantiate(m_cardPrefab) as GameObject;
                t_cardObj.transform.parent = Root.transform;
                t_cardObj.transform.localScale = Vector3.one;
                t_cardObj.transform.localRotation = Quaternion.identity;
                MatchCard t_card = t_cardObj.GetComponent<MatchCard>();
                t_card.SetUp(UNOPower.UNO_HEART, UNOColor.FOUR, iWidth, iHeight, OnTap);
                m_cards.Add(t_card);
            }
        }
        m_countDown.Stop();
        PlayGroundScore t_scoreData = PlayGroundDataManager.Ins.GetScore(PlayGroundType.Match);
        m_maxScore.Number = t_scoreData.dailyMax;
        // Week progress is the stored stack plus today's best.
        m_stackScore.Number = t_scoreData.stack + t_scoreData.dailyMax;
        InitReward();
        UpdateReward(m_maxScore.Number,m_stackScore.Number);

        InitItem();
    }

    private void InitReward() {
        List<MatchRewardConfig> t_rewardConfigs =
            DataManager.Config.MatchConfig;
        for (int iReward = 0; iReward < t_rewardConfigs.Count; iReward++) {
            GameObject t_rewardObj =
                 Instantiate(m_rewardPrefab) as GameObject;
            t_rewardObj.transform.parent = RewardRootNormal.transform;
            t_rewardObj.transform.localScale = Vector3.one;
            t_rewardObj.transform.localRotation =
                Quaternion.identity;
            t_rewardObj.transform.localPosition =
                MatchDefine.RewardRoot + iReward * MatchDefine.RewardOffset;
            MatchReward t_reward =
                t_rewardObj.GetComponent<MatchReward>();
            // Each tier is given the next tier's score as its upper bound; the last tier gets
            // int.MaxValue.
            t_reward.Apply(MatchRewardType.Day, iReward,
                t_rewardConfigs[iReward].score,
                iReward < t_rewardConfigs.Count - 1 ?
                t_rewardConfigs[iReward + 1].score : int.MaxValue,
                t_rewardConfigs[iReward].giftID);
            m_rewards.Add(t_reward);
        }

        List<MatchRewardConfig> t_weekConfigs =
            DataManager.Config.MatchWeekConfig;
        for (int iReward = 0; iReward < t_weekConfigs.Count; iReward++) {
            GameObject t_rewardObj =
                 Instantiate(m_rewardPrefab) as GameObject;
            t_rewardObj.transform.parent = RewardRootWeek.transform;
            t_rewardObj.transform.localScale = Vector3.one;
            t_rewardObj.transform.localRotation = Quaternion.identity;
            t_rewardObj.transform.localPosition = MatchDefine.RewardRoot
                + iReward * MatchDefine.RewardOffset;
            MatchReward t_reward =
                t_rewardObj.GetComponent<MatchReward>();
            t_reward.Apply(MatchRewardType.Week, iReward,
                t_weekConfigs[iReward].score,
                iReward < t_weekConfigs.Count - 1 ?
                t_weekConfigs[iReward + 1].score : int.MaxValue,
                t_weekConfigs[iReward].giftID);
            m_rewardweeks.Add(t_reward);
        }
    }

    private void UpdateReward(int a_maxScore, int a_stakeScore) {
        m_rewards.ForEach(content => { content.UpdateScore(a_maxScore); });
        m_rewardweeks.ForEach(content => { content.UpdateScore(a_stakeScore); });
    }

    /// <summary>
    /// One button per row; its index is the row number that OnTabItem matches against card Pos.y.
    /// </summary>
    private void InitItem() {
        for (int iHeight = 0; iHeight < Height; iHeight++) {
            GameObject t_itemObj = Instantiate(m_itemPrefab) as GameObject;
            t_itemObj.transform.parent = ItemRoot.transform;
            t_itemObj.transform.localScale = Vector3.one;
            t_itemObj.transform.localRotation = Quaternion.identity;
            t_itemObj.transform.localPosition = MatchDefine.ItemRoot + iHeight * MatchDefine.ItemOffset;
            MatchItem t_item = t_itemObj.GetComponent<MatchItem>();
            t_item.index = iHeight;
            t_item.onTap = OnTabItem;
            m_items.Add(t_item);
        }
    }

    private void RandAndMemory() {
        CurTake = 0;
        CurCombo = 0;
        CurScore = 0;
        CurLeftTime = 0;
        ShowScore(false);
        m_startBtn.SetActive(false);
        m_curLeft.Clear();
        m_curMatch.Clear();

        // Result counters are zeroed before a new round.
        m_resultRunNumber.ForEach(content => { content.ForceValue(0); });

        // Working copies, so dealing uses up counts without changing the configured lists.
        List<int> t_powers = new List<int>(Powers);
        List<int> t_colors = new List<int>(Colors);
        for (int iWidth = 0; iWidth < Widgth; iWidth++)
            for (int iHeight = 0; iHeight < Height; iHeight++) {
                int t_power = UnityEngine.Random.Range(0, t_powers.Count);
                int t_color = UnityEngine.Random.Range(0, t_colors.Count);

                // From a random start, the search steps forward, wrapping around, to the next
                // index with a count left; with counts [0, 2, 1], a pick of 0 moves to 1.
                while (t_powers[t_power] <= 0) {
                    t_power = (t_power + 1) % t_powers.Count;
                }
                t_powers[t_power]--;
                while (t_colors[t_color] <= 0) {
                    t_color = (t_color + 1) % t_colors.Count;
                }
                t_colors[t_color]--;

                MatchCard t_card = m_cards[iHeight * Widgth + iWidth];
                // The last color index deals UNOColor.FOUR, which is worth 5 extra points when
                // taken, and the power index is cast straight to UNOPower. The two-argument SetUp
                // leaves the card face up so it can be memorised.
                t_card.SetUp((UNOPower)t_power,
                    t_color == t_colors.Count - 1 ?
                    UNOColor.FOUR : Define.IntToUNOColor(t_color));
                m_curLeft.Add(t_card);
            }

        m_items.ForEach(content => { content.gameObject.SetActive(true); });
        m_curItem.Number = Item;
        m_countDown.tickIntervalSecond = MemoryTime;
        m_countDown.Go();
        m_memoryTween.gameObject.SetActive(false);
        // Label 0 shows during Memory and label 1 during Play, so the array needs at least two
        // entries.
        m_timeLabelObjs[0].SetActive(true);
        m_timeLabelObjs[1].SetActive(false);
    }

    private void Play() {
        m_timeBar.FastUpdate(1.0f);
        // Flips every dealt card face down.
        m_cards.ForEach(content => {
            content.SetStat(MatchCardStat.Hide);
        });
        m_countDown.tickIntervalSecond = TotalTime;
        m_countDown.Go();
        m_playTween.gameObject.SetActive(false);
        m_comboTween.gameObject.SetActive(true);
        m_timeLabelObjs[0].SetActive(false);
        m_timeLabelObjs[1].SetActive(true);
    }

    private void GameOver() {
        // Reveals the whole board, including the cards still left.
        m_cards.ForEach(content => {
            content.SetStat(MatchCardStat.Show);
        });
        // Drops any pending pair judgement so it cannot run after the game has ended.
        CancelInvoke("OnTapHandle");
        m_countDown.Stop();
        m_timer.TotalSecond = 0;
        m_timeBar.Value = 1.0f;
        m_startBtn.SetActive(true);
        PlayGroundManager.Ins.SetMenuBtnActive(true);

        // An unfinished combo still counts: a run of 3 adds 9.
        CurScore += CurCombo * CurCombo;
        CurCombo = 0;
        // t_curScore previews the total that ResultPlay step 3 later writes into CurScore: 39,
        // plus 100 for a clear, plus 60 for 20 seconds left, gives 199.
        int t_curScore = CurScore;
        if (m_curLeft.Count == 0) {
            t_curScore += 100;
        }
        t_curScore += CurLeftTime;
        PlayGroundScore t_scoreData = PlayGroundDataManager.Ins.GetScore(PlayGroundType.Match);
        // A score is sent only when it beats the stored daily best.
        if (t_curScore > t_scoreData.dailyMax) {
            UpdatePlayGroundScoreRequest requestInfo = new UpdatePlayGroundScoreRequest();
            requestInfo.gameType = PlayGroundType.Match;
            requestInfo.score = t_curScore;
            UnityWebRequest.Instance.Post<UpdatePlayGroundScoreRequest>(requestInfo, false);
        }

        m_comboTween.gameObject.SetActive(false);
        m_resultTween.gameObject.SetActive(true);
        // The result count-up starts at step 0 once the result tween has run for its duration plus
        // one second.
        this.Invoke("ResultPlay", 0, m_resultTween.duration + 1.0f);
    }

    /// <summary>
    /// The steps count up the base score, the clear bonus, the time bonus and then the total. Each
    /// step queues the next one after its own RunNumber duration, as long as counters remain.
    /// </summary>
    public void ResultPlay(int a_step) {
        switch(a_step) {
            case 0: {
                    m_resultRunNumber[a_step].SetValue(0, CurScore);
                }
                break;
            case 1: {
                    m_resultRunNumber[a_step].SetValue(
                        0, m_curLeft.Count == 0 ? 100 : 0);
                }
                break;
            case 2: {
                    m_resultRunNumber[a_step].SetValue(0,CurLeftTime);
                }
                break;
            case 3: {
                    // Bonuses enter CurScore only here, so ShowScore can raise the shown best and
                    // the reward rows to the final total.
                    CurScore += (m_curLeft.Count == 0 ? 100 : 0) + CurLeftTime;
                    m_resultRunNumber[a_step].SetValue(0, CurScore);
                    ShowScore(false);
                }
                break;
        }
        if (a_step + 1 < m_resultRunNumber.Count)
            this.Invoke("ResultPlay", a_step + 1,m_resultRunNumber[a_step].m_duration);
    }

    /// <summary>
    /// Abandons the round: no score is sent, and the cards stay as they are.
    /// </summary>
    private void GiveUp() {
        CancelInvoke("OnTapHandle");
        m_countDown.Stop();
        m_timer.TotalSecond = 0;
        m_timeBar.Value = 1.0f;
        m_comboTween.gameObject.SetActive(false);
        PlayGroundManager.Ins.SetMenuBtnActive(true);
        m_startBtn.SetActive(true);

        CurTake = 0;
        CurCombo = 0;
        CurScore = 0;
        CurLeftTime = 0;

        ShowScore(false);
        PlayGroundScore t_scoreData = PlayGroundDataManager.Ins.GetScore(PlayGroundType.Match);
        // Restores the best-score display to the stored value, undoing any rise that ShowScore
        // made during the round.
        m_maxScore.Number = t_scoreData.dailyMax;
    }

    private void ShowScore(bool a_bIncludeCombo) {
        if(a_bIncludeCombo) {
            // The live score includes the pending combo bonus, which is the combo squared.
            m_curScore.Number = CurScore + CurCombo * CurCombo;
        } else {
            m_curScore.Number = CurScore;
        }
        m_curCombo.Number = CurCombo;

        // A new best immediately updates the stack total and both reward lists.
        if (m_maxScore.Number < m_curScore.Number) {
            m_maxScore.Number = m_curScore.Number;
            PlayGroundScore t_scoreData = PlayGroundDataManager.Ins.GetScore(PlayGroundType.Match);
            m_stackScore.Number = t_scoreData.stack + m_maxScore.Number;
            UpdateReward(m_maxScore.Number, m_stackScore.Number);
        }
    }

    public void Restart() {
        m_memoryTween.gameObject.SetActive(true);
        PlayGroundManager.Ins.SetMenuBtnActive(false);
        // Memory begins once the intro tween's duration has passed.
        this.Invoke("SetPhase", MatchPhase.Memory, m_memoryTween.duration);
    }

    public void GameOverAndRestart() {
        WarningSystem.Instance.ShowWarningMessageYesNo(
            m_gameOverAndRestart,
            new MessageResponse(GameOverAndRestartSure),
            null);
    }

    public void GameOverAndRestartSure() {
        SetPhase(MatchPhase.GiveUp);
    }

    /// <summary>
    /// Pause and Item only record the phase, which makes OnTap ignore taps. Resume switches
    /// straight back to Play without calling Play(), so the board stays as it is.
    /// </summary>
    public void SetPhase(MatchPhase a_phase) {
        Phase = a_phase;
        switch (Phase) {
            case MatchPhase.Init: {
                    Init();
                }
                break;
            case MatchPhase.Memory: {
                    RandAndMemory();
                }
                break;
            case MatchPhase.Play: {
                    Play();
                }
                break;
            case MatchPhase.Pause: {

                }
                break;
            case MatchPhase.Item: {

                }
                break;
            case MatchPhase.Resume: {
                    Phase = MatchPhase.Play;
                }
                break;
            case MatchPhase.End: {
                    GameOver();
                }
                break;
            case MatchPhase.GiveUp: {
                    GiveUp();
                }
                break;
        }
    }

    public void OnPause() {
        if (Phase == MatchPhase.Play) {
            SetPhase(MatchPhase.Pause);
            m_pauseObj.SetActive(true);
            m_countDown.Stop();
        } else if (Phase == MatchPhase.Pause) {
            SetPhase(MatchPhase.Resume);
            m_pauseObj.SetActive(false);
            // Restarts the countdown from a value derived from the displayed seconds: with
            // TotalTime 80 and 50 shown, ForceGo gets 29.
            m_countDown.ForceGo(TotalTime - m_countDown.DisplaySecond - 1);
        }
    }

    public void OnReward() {
        // The reward lists can be toggled only outside Memory and Play.
        if (Phase == MatchPhase.Play || Phase == MatchPhase.Memory)
            return;
        RewardRoot.SetActive(!RewardRoot.activeSelf);
    }

    public void OnWeek() {
        if (Phase == MatchPhase.Play || Phase == MatchPhase.Memory)
            return;
        // Toggles both lists together, so one shows while the other is hidden, as long as they
        // start in opposite states.
        RewardRootNormal.SetActive(!RewardRootNormal.activeSelf);
        RewardRootWeek.SetActive(!RewardRootWeek.activeSelf);
    }

    public void OnItem() {
        // Needs an item left and an active Play phase; the countdown stops while a row is being
        // chosen.
        if (m_curItem.Number <= 0 || Phase != MatchPhase.Play)
            return;
        SetPhase(MatchPhase.Item);
        ItemRoot.SetActive(true);
        m_countDown.Stop();
    }

    public void OnCloseResult() {
        m_resultTween.gameObject.SetActive(false);
    }

    public void OnTap(MatchCard a_card) {
        if (Phase != MatchPhase.Play) {
            return;
        }
        // A third tap waits until the current pair is judged, and tapping the same card twice is
        // ignored.
        if (m_curMatch.Count >= 2) {
            return;
        }
        if (m_curMatch.Count == 1 && m_curMatch[0] == a_card) {
            return;
        }
        SoundManager.Ins.Play(DataManager.Config.SETapCard);
        m_curMatch.Add(a_card);
        a_card.SetStat(MatchCardStat.Show);
        if(m_curMatch.Count >= 2) {
            // Both cards stay visible for RecoverTime seconds before they are judged.
            Invoke("OnTapHandle", RecoverTime);
        }
    }

    private void OnTapHandle() {
        // IsCombo comes from the base card type. A match takes both cards and scores 2, plus 5 for
        // each UNOColor.FOUR card, so two FOUR cards give 12.
        if (m_curMatch[0].IsCombo(m_curMatch[1])) {
            m_curMatch[0].SetStat(MatchCardStat.Take);
            m_curMatch[1].SetStat(MatchCardStat.Take);
            CurTake += 2;
            CurCombo++;
            CurScore += 2;
            if (m_curMatch[0].UData.UColor == UNOColor.FOUR) {
                CurScore += 5;
            }
            if (m_curMatch[1].UData.UColor == UNOColor.FOUR) {
                CurScore += 5;
            }
            ShowScore(true);
            SoundManager.Ins.Play(DataManager.Config.SEAddQi);
            m_curLeft.Remove(m_curMatch[0]);
            m_curLeft.Remove(m_curMatch[1]);

            // A cleared board ends the game with a time bonus of three points per remaining
            // second.
            if (CurTake == Widgth * Height) {
                CurLeftTime = 3 * m_countDown.DisplaySecond;
                SetPhase(MatchPhase.End);
            } else if (CurTake >= Widgth * Height - 4) {
                bool t_bStillLink = false;
                for (int i = 0; i < m_curLeft.Count; i++)
                    for (int j = i + 1; j < m_curLeft.Count; j++) {
                        t_bStillLink |= m_curLeft[i].IsCombo(m_curLeft[j]);
                    }
                if (t_bStillLink == false) {
                    CurLeftTime = 3 * m_countDown.DisplaySecond;
                    SetPhase(MatchPhase.End);
                }
            }
        } else {
            // A miss cashes the combo as its square (a run of 3 adds 9), resets it, and turns both
            // cards back face down.
            CurScore += CurCombo * CurCombo;
            CurCombo = 0;
            ShowScore(true);
            m_curMatch[0].SetStat(MatchCardStat.Hide);
            m_curMatch[1].SetStat(MatchCardStat.Hide);
        }
        m_curMatch.Clear();
    }

    public void OnTabItem(int a_index) {
        m_curItem.Number--;
        ItemRoot.SetActive(false);
        // Every card in the chosen row becomes an item card that stays revealed.
        m_cards.FindAll(content => content.Pos.y == a_index).ForEach(
            content => { content.SetItem(); });
        SetPhase(MatchPhase.Resume);
        // Resumes Play and the countdown the same way OnPause does.
        m_countDown.ForceGo(TotalTime - m_countDown.DisplaySecond - 1);
    }

    public void OnDislaySecond(int a_second) {
        m_timer.TotalSecond = a_second;
        switch(Phase) {
            case MatchPhase.Memory: {
                    // The bar fraction uses the displayed second minus one: with MemoryTime 10 and
                    // 6 shown, it reads 0.5.
                    m_timeBar.Value = (float)(a_second - 1) / MemoryTime;
                } break;
            case MatchPhase.Play: {
                    m_timeBar.Value = (float)(a_second - 1) / TotalTime;
                } break;
        }
    }

    /// <summary>
    /// Handles the end of the current countdown. After Memory, Play starts once the play tween has
    /// run; after Play, it is a timeout with no time bonus.
    /// </summary>
    public void OnCountTick() {
        switch (Phase) {
            case MatchPhase.Memory: {
                    m_playTween.gameObject.SetActive(true);
                    m_countDown.Stop();
                    OnDislaySecond(0);
                    this.Invoke("SetPhase", MatchPhase.Play, m_playTween.duration);
                } break;
            case MatchPhase.Play: {
                    CurLeftTime = 0;
                    SetPhase(MatchPhase.End);
                } break;
        }
    }
}
