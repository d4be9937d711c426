/*
 * Shows the player's limits before and after a rank-up. UserMaxValue derives each limit from a
 * rank through Formula. CompareLv fills one UserMaxValue for each rank and hands both sides of
 * every stat to its StatusItem. End turns true once the longest child tween, measured in Awake as
 * duration plus delay, has elapsed; Hide plays the exit tweens.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserMaxValue
{
    public int rank;

    public int ap;

    public int tp;

    public int teamCost;

    public int friend;

    public int Rank
    {
        // Assigning Rank recomputes all four limits from it, which keeps them consistent until a
        // public field is written directly.
        set
        {
            rank = value;
            ap = Formula.MaxAPByRank(rank);
            tp = Formula.MaxTPByRank(rank);
            teamCost = Formula.TeamCostByRank(rank);
            friend = Formula.MaxFriendByRank(rank);
        }
    }
}

public class LevelUpPanel : MonoBehaviour
{
    public TweenPosition outTween;

    public TweenScale outScaleTweens;

    public List<UITweener> childPosTweens;
    public StatusItem statLevel;
    public StatusItem statAP;
    public StatusItem statTeamCost;
    public StatusItem statFriend;
    public StatusItem statMaxTP;
    private float animDuration;
    private float pastTime;
    private UserMaxValue oldLvVal = new UserMaxValue();
    private UserMaxValue newLvVal = new UserMaxValue();

    void Awake()
    {
        // Example: a tween with duration 0.3 and delay 0.5, plus another with 0.6 and 0, gives
        // animDuration 0.8.
        childPosTweens.ForEach(CalcAnimDuration);
    }

    void OnDestroy()
    {
        outTween = null;
        outScaleTweens = null;
        childPosTweens.Clear();
        childPosTweens = null;

        statLevel = null;
        statAP = null;
        statTeamCost = null;
        statFriend = null;
        statMaxTP = null;

        oldLvVal = null;
        newLvVal = null;
    }

    void Update()
    {
        // Stops counting once past animDuration, so End stays true from then on.
        if (pastTime > animDuration)
            return;
        pastTime += Time.deltaTime;
    }

    public bool End
    {
        get
        {
            return pastTime > animDuration;
        }
    }

    public void ForceEnd()
    {
        // Only the tweens are shortened; End still waits for pastTime to pass the animDuration
        // measured in Awake.
        childPosTweens.ForEach(ForceEndTween);
    }

    public void Hide()
    {
        outTween.enabled = true;
        outTween.PlayForward();

        outScaleTweens.enabled = true;
        outScaleTweens.PlayForward();
    }

    public void HideSelf()
    {
        gameObject.SetActive(false);
    }

    private void ForceEndTween(UITweener tween)
    {
        tween.duration = 0f;
        tween.delay = 0f;
    }

    private void CalcAnimDuration(UITweener tween)
    {
        animDuration = Mathf.Max(tween.duration + tween.delay, animDuration);
    }

    public void CompareLv(int oldLv, int newLv)
    {
        if (!gameObject.activeSelf)
        {
            // Reactivates the panel if it was hidden, for example by HideSelf, before filling it.
            gameObject.SetActive(true);
        }
        oldLvVal.Rank = oldLv;
        newLvVal.Rank = newLv;

        statLevel.SetValue(oldLvVal.rank, newLvVal.rank, string.Empty);
        statAP.SetValue(oldLvVal.ap, newLvVal.ap, string.Empty);
        statTeamCost.SetValue(oldLvVal.teamCost, newLvVal.teamCost, string.Empty);
        statFriend.SetValue(oldLvVal.friend, newLvVal.friend, string.Empty);
        statMaxTP.SetValue(oldLvVal.tp, newLvVal.tp, string.Empty);
    }
}
