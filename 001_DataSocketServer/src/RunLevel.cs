/*
 * Animates the experience bar from an old rank and exp to a new one, passing through each level
 * gained. For every intermediate level the slider runs to full. Each time the slider ends, AddLv
 * either raises onLevelUp and moves to the next level or, at the target level, raises onEnd.
 * ForceEnd skips straight to the final state.
 */
using UnityEngine;

public class RunLevel : MonoBehaviour
{
    public UILabel m_lvLabel;
    public RunSliderNumber expSliderNum;
    public RunNumber nextLevelExp;
    public float baseDuration;
    public float levelDuration;

    public NormallCallback onEnd;
    public Int2Callback onLevelUp;

    private int srcLv;
    private int fromLv;
    private int fromExp;
    private int toLv;
    private int toExp;
    private int expMax;
    private bool runProgress;

    void Awake()
    {
        nextLevelExp.gameObject.SetActive(false);
    }

    void Start()
    {
        expSliderNum.onEnd += AddLv;
    }

    void OnDestroy()
    {
        expSliderNum.onEnd -= AddLv;
        m_lvLabel = null;
        expSliderNum = null;
        nextLevelExp = null;
        onEnd = null;
        onLevelUp = null;
    }

    public void SetValue(TempUserInfo oldInfo, TempUserInfo newInfo)
    {
        srcLv = oldInfo.rank;
        fromLv = oldInfo.rank;
        fromExp = oldInfo.exp;
        toLv = newInfo.rank;
        toExp = newInfo.exp;
        // ForceEnd does nothing when neither rank nor exp changed.
        runProgress = (fromLv != toLv) || (fromExp != toExp);
        UpdateUI();
    }

    private void AddLv()
    {
        if (fromLv == toLv)
        {
            if (onEnd != null)
            {
                onEnd();
            }
        }
        else
        {
            onLevelUp(fromLv, fromLv + 1);
            fromLv++;
            fromExp = 0;
            UpdateUI();
        }
    }


    private void UpdateUI()
    {
        m_lvLabel.text = fromLv.ToString();
        SetExp();
    }

    private void SetExp()
    {
        int levelMaxExp = 999;
        // PlayerRankExp is indexed by level minus one; levels beyond the list fall back to 999.
        if (DataManager.Config.PlayerRankExp.Count >= fromLv)
        {
            levelMaxExp = DataManager.Config.PlayerRankExp[fromLv - 1];
        }

        // Example: rank 3 exp 50 to rank 5 exp 20 fills level 3 from 50 and level 4 from 0. It
        // then runs level 5 from 0 to 20 while nextLevelExp counts down from that level's max to
        // max minus 20.
        if (fromLv == toLv)
        {
            expSliderNum.m_duration = baseDuration;
            expSliderNum.SetValue(fromExp, toExp, levelMaxExp);

            nextLevelExp.gameObject.SetActive(true);
            nextLevelExp.m_duration = baseDuration;
            nextLevelExp.SetValue(levelMaxExp, levelMaxExp - toExp);
        }
        else
        {
            expSliderNum.m_duration = levelDuration;
            expSliderNum.SetValue(fromExp, levelMaxExp, levelMaxExp);
        }
    }

    public void ForceEnd()
    {
        if (!runProgress)
        {
            return;
        }
        fromLv = toLv;
        // Only one level-up is reported, however many levels were gained.
        if (srcLv < toLv)
        {
            onLevelUp(toLv - 1, toLv);
            fromExp = 0;
        }

        UpdateUI();
        expSliderNum.ForeceEnd();
        nextLevelExp.ForeceEnd();
    }
}
