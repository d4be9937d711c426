/*
 * Holds battle-wide static state that skill conditions read. This covers the heroes that last met
 * tap patterns or made a critical hit, the last tapped card, the exploded cards, damage and heal
 * figures, and use counters at round, wave and whole-battle scope. RoundReset, WaveReset and
 * GameInit each clear their own group of fields, the Count and SetMax methods update them, and the
 * IsFit overloads apply a CompareDef to a value and a threshold.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  觸發條件的條件判斷輔助類別
/// </summary>
public class ConditionHelper
{
    /// <summary>
    /// 誰造成會心
    /// </summary>
    public static HeroParam MakeCriHero = null;

    /// <summary>
    /// 由 tap in row 達到觸發條件的英雄
    /// </summary>
    public static HeroParam CollectColorInRowHero = null;
    /// <summary>
    /// Set separately from CollectColorInRowHero; ConditionCardColorInRowEx checks this slot, while
    /// ConditionCardSameFaithInRow checks the other one.
    /// </summary>
    public static HeroParam CollectColorInRowExHero = null;

    /// <summary>
    /// 由 tap in row 達到觸發條件的英雄
    /// </summary>
    public static HeroParam CollectImageInRowHero = null;
    /// <summary>
    /// ConditionCardImageInRowEx reads this slot, while ConditionCardImageInRow reads
    /// CollectImageInRowHero.
    /// </summary>
    public static HeroParam CollectImageInRowExHero = null;

    /// <summary>
    /// 由 tap in series 達到觸發條件的英雄
    /// </summary>
    public static HeroParam TapInSeriesHero = null;
    public static HeroParam TapInSetHero = null;

    /// <summary>
    /// 本回合英雄/怪物消除的UNO
    /// </summary>
    public static List<UNOCardForTap> ExplodeUNOs = new List<UNOCardForTap>();

    /// <summary>
    /// 最後一次 tap 到的卡牌
    /// </summary>
    public static UNOCardForTap LastTapCard = null;

    /// <summary>
    /// 每回合出發 PSNote.TAP_CARD 時 LastTapCard 的 copt data
    /// </summary>
    public static UNOData LogTapCard;

    /// <summary>
    /// 本次 Tap in Row 的有效長度
    /// </summary>
    public static int TapInRowExCount = 0;

    /// <summary>
    /// 本回合我方總攻擊
    /// </summary>
    public static int RoundAtk = 0;
    /// <summary>
    /// RoundHurt, LastHurt and the round use counters are cleared by RoundReset, but LastHurtDmg is
    /// not, so it keeps its last value into the next round.
    /// </summary>
    public static int RoundHurt = 0;
    public static int LastHurtDmg = 0;
    public static AtkToPlayer LastHurt = null;
    public static int RoundUseItem = 0;
    public static int RoundUseSkill = 0;

    public static MonsterUI LastAtkMob = null;
    public static HeroNormalAtk LastNormalAtk = null;

    /// <summary>
    /// waveReset 會呼叫, 此值會累加
    /// </summary>
    public static int WaveRound = 0;
    /// <summary>
    /// WaveReset zeroes the wave counters, and CountUseItem and CountUseSkill raise them together
    /// with the round and total counters.
    /// </summary>
    public static int WaveUseItem = 0;
    public static int WaveUseSkill = 0;

    /// <summary>
    /// The total counters are only ever increased in this class; none of its reset methods clear
    /// them.
    /// </summary>
    public static int TotalRound = 0;
    public static int TotalUseItem = 0;
    public static int TotalUseSkill = 0;

    /// <summary>
    /// 本回合產出強化卡
    /// </summary>
    public static bool StrongCardAppear = false;

    /// <summary>
    /// 每回合需要 reset 的條件內容
    /// </summary>
    public static void RoundReset()
    {
        RoundAtk = 0;
        RoundHurt = 0;
        LastHurt = null;
        OverHeal = 0;
        KillMob = 0;
        RoundUseItem = 0;
        RoundUseSkill = 0;

        // The end of each round also advances the wave and total round counts, so WaveRound counts
        // the rounds since the last WaveReset.
        WaveRound++;
        TotalRound++;

        StrongCardAppear = false;
    }

    public static void WaveReset()
    {
        WaveRound = 0;
        WaveUseItem = 0;
        WaveUseSkill = 0;
    }

    public static void GameInit()
    {
        // Only the two battle maxima are cleared here; RoundReset clears OverHeal and KillMob each
        // round.
        MaxDmgToMob = 0;
        MaxHeal = 0;
    }

    /// <summary>
    /// 戰鬥過程一傷害到怪物的最大數值
    /// </summary>
    public static int MaxDmgToMob = 0;
    public static int MaxHeal = 0;
    public static int OverHeal = 0;
    public static int KillMob = 0;

    public static void SetMaxDmgToMob(int dmg)
    {
        // The statistic receives every value, while MaxDmgToMob keeps only the largest, so 120
        // followed by 80 leaves 120.
        BattleStatistic.Ins.SetMaxAtk(dmg);
        if (dmg > MaxDmgToMob)
        {
            MaxDmgToMob = dmg;
        }
    }

    public static void SetMaxHeal(int heal)
    {
        BattleStatistic.Ins.SetMaxHeal(heal);
        if (heal > MaxHeal)
        {
            MaxHeal = heal;
        }
    }

    public static void CountUseItem()
    {
        RoundUseItem++;
        WaveUseItem++;
        TotalUseItem++;
        // Mob AI is notified after the counts rise, so a listener that reads RoundUseItem sees the
        // new value.
        EnumEventListener<MobAINote>.Ins.Call(MobAINote.USE_ITEM_COUNT, null);
    }

    public static void CountUseSkill()
    {
        RoundUseSkill++;
        WaveUseSkill++;
        TotalUseSkill++;
        EnumEventListener<MobAINote>.Ins.Call(MobAINote.USE_SKILL_COUNT, null);
    }

    /// <summary>
    /// 檢查一個數字是否符合閥值與比較規則
    /// </summary>
    public static bool IsFit(int val, int threshold, CompareDef compare)
    {
        switch (compare)
        {
            case CompareDef.LESS_EQUAL_THAN:
                return val <= threshold;
            case CompareDef.LESS_THAN:
                return val < threshold;
            case CompareDef.MORE_EQUAL_THAN:
                return val >= threshold;
            case CompareDef.MORE_THAN:
                return val > threshold;
            case CompareDef.EQUAL:
                return val == threshold;
            default:
                // An unrecognised compare value never fits.
                return false;
        }
    }

    /// <summary>
    /// 檢查一個浮點數是否符合閥值與比較規則
    /// </summary>
    public static bool IsFit(float val, float threshold, CompareDef compare)
    {
        switch (compare)
        {
            case CompareDef.LESS_EQUAL_THAN:
                return val <= threshold;
            case CompareDef.LESS_THAN:
                return val < threshold;
            case CompareDef.MORE_EQUAL_THAN:
                return val >= threshold;
            case CompareDef.MORE_THAN:
                return val > threshold;
            case CompareDef.EQUAL:
                // EQUAL is exact float equality, so a computed percent such as 33.33 does not
                // equal a threshold of 33.
                return val == threshold;
            default:
                return false;
        }
    }

    public static void CallPSTapCardImage(UNOPower power)
    {
        // Only the four listed powers raise a PSNote; any other power raises nothing.
        switch (power)
        {
            case UNOPower.UNO_CLOCK:
                EnumEventListener<PSNote>.Ins.Call(PSNote.TAP_UNO_CLOCK);
                break;
            case UNOPower.UNO_GIFT:
                EnumEventListener<PSNote>.Ins.Call(PSNote.TAP_UNO_GIFT);
                break;
            case UNOPower.UNO_HEART:
                EnumEventListener<PSNote>.Ins.Call(PSNote.TAP_UNO_HEART);
                break;
            case UNOPower.UNO_SWORD:
                EnumEventListener<PSNote>.Ins.Call(PSNote.TAP_UNO_SWORD);
                break;
            default:
                break;
        }
    }
}
