/*
 * Decides whether one passive skill's conditions hold for a hero and drives its glow and launchers
 * from that result. CheckBegin is subscribed to a timing note, and CheckEnd is too when checkEnd
 * is set. Launchers read IsFit and register through RegistLauncher. With oncePerRound, a fit
 * result stays frozen until PastRound's countdown reaches zero, which clears it, turns off the
 * glow and re-enables every launcher. CheckEnd cancels all launchers and the glow once a fit
 * result stops holding.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 被動技能觸發器
/// </summary>
public class PSTrigger {
    //<summary>
    // 觸發條件設定
    //</summary>
    private TriggerSetting setting;
    //<summary>
    // 所屬角色
    //</summary>
    private HeroParam owner;
    //<summary>
    // 觸發社交技能時會亮起的光芒
    //</summary>
    private BoolCallback onAuraEffect;
    //<summary>
    // 重置延遲回合
    //</summary>
    private int delayRound;
    //<summary>
    // 檢測結果符合
    //</summary>
    private bool isFit;
    //<summary>
    // 特效作用時間
    //</summary>
    private bool isPlayAura;
    //<summary>
    // 於檢查過程中連結的發射器
    //</summary>
    private List<PSLauncher> launchers;

    //<summary>
    // 第一道建構
    // 初始化變數
    // 註冊檢查事件
    // 註冊條件插件
    //</summary>
    public PSTrigger(TriggerSetting setting, HeroParam owner, BoolCallback onAuraEffect) {
        this.setting = setting;
        this.owner = owner;
        this.onAuraEffect = onAuraEffect;
        // Working countdown; PastRound decrements it and refills it from the setting on each
        // reset.
        delayRound = setting.delayRound;

        isFit = false;
        isPlayAura = false;

        launchers = new List<PSLauncher>();

        // The finalizer erases these with the same timing and handler.
        EnumEventListener<PSNote>.Ins.WriteNote(setting.beginTiming, CheckBegin);
        if (setting.checkEnd) {
            EnumEventListener<PSNote>.Ins.WriteNote(setting.checkEndTiming, CheckEnd);
        }
        if (setting.conds != null) {
            // Each condition's plugin is opened for the owner once, here.
            setting.conds.ForEach(OpenPlugin);
        }
    }

    //<summary>
    // 解構
    //</summary>
    ~PSTrigger() {
        EnumEventListener<PSNote>.Ins.EraseNote(setting.beginTiming, CheckBegin);
        if (setting.checkEnd) {
            EnumEventListener<PSNote>.Ins.EraseNote(setting.checkEndTiming, CheckEnd);
        }
        setting = null;
        owner = null;
        onAuraEffect = null;
        launchers.Clear();
        launchers = null;
    }

    //<summary>
    // [Property] 檢測結果符合
    //</summary>
    public bool IsFit {
        get { return isFit; }
    }

    //<summary>
    // [Property] 是否為每回合檢測一次
    //</summary>
    public bool OncePerRound {
        get { return setting.oncePerRound; }
    }

    //<summary>
    // 記錄連結到此觸發器的發射器
    //</summary>
    public void RegistLauncher(PSLauncher launcher) {
        launchers.Add(launcher);
    }

    //<summary>
    // 由交易環境通知回合已過
    // 判斷尚有效果為使用中就播放特效
    // 每回合一次: 過去幾回合後重置該觸發器
    //</summary>
    public void PastRound() {
        if (setting.oncePerRound) {
            // The countdown runs at every round end, whether or not the trigger is fit: with delay
            // 1, the first call drops it to 0 and the second resets. Without oncePerRound this
            // method does nothing.
            if (delayRound == 0) {
                isFit = false;
                delayRound = setting.delayRound;
                if (isPlayAura) { //回合結束前,若效果仍在起作用就溫馨提醒一則
                    onAuraEffect(false);
                    isPlayAura = false;
                }
                foreach(PSLauncher it in launchers) {
                    it.ToEnable(); //可重新發射
                }
            }
            else {
                delayRound--;
            }
        }
    }

    //<summary>
    // 開啟插件
    //</summary>
    private void OpenPlugin(SkillConditionBase condition) {
        condition.OpenPlugin(owner);
    }

    //<summary>
    // 檢查開始
    // 若已起效則跳出
    // 檢查條件
    // 標記起效中, 特效啟動
    //</summary>
    private void CheckBegin(params object[] objs) {
        // With oncePerRound, a fit result isn't re-evaluated until PastRound clears it; otherwise
        // every begin note re-checks it and may drop it.
        if (setting.oncePerRound) {
            if (isFit) {
                return;
            }
        }
        isFit = CheckCondition();
        if (setting.displayAura) {
            // The glow callback fires only when the result changes, so repeated equal results
            // don't repeat it.
            if (isPlayAura != isFit) {
                onAuraEffect(isFit);
                isPlayAura = isFit;
            }
        }
    }

    //<summary>
    // 重新檢查條件
    // 若已失效
    // 取消所有發射器
    // 關閉特效
    //</summary>
    private void CheckEnd(params object[] objs) {
        // Only a fit trigger is rechecked; launchers fire only while it is fit, so one that never
        // fit has nothing to cancel.
        if (!isFit) {
            return;
        }
        isFit = CheckCondition();
        if (!isFit) {
            foreach (PSLauncher it in launchers) {
                it.Cancel();
            }
            // The glow is switched off here even when displayAura is false.
            onAuraEffect(false);
            isPlayAura = false;
        }
    }

    //<summary>
    // 提供檢查是否任何條件皆不符合
    //</summary>
    private bool CheckCondition() {
        // Every non-null condition must pass; a null list, or one holding only nulls, counts as
        // fit.
        if(setting.conds == null) {
            return true;
        }
        foreach (SkillConditionBase it in setting.conds) {
            if(it == null) {
                continue;
            }
            if (!it.IsFit(owner)) {
                return false;
            }
        }
        return true;
    }

}
