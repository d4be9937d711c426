/*
 * Builds one hero's passive skill setup from its template. It makes a PSTrigger per trigger
 * setting, then a PSLauncher per instant effect, hero aura and team aura setting. Each launcher is
 * linked to the trigger at its triggerId index. The hero's launch and aura callbacks are passed
 * down, and PastRound relays round ends to the triggers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 被動技能載具、附掛在角色上處理社交技能
/// </summary>
public class PSExecutorEx {
    //<summary>
    // 角色資料
    //</summary>
    private HeroParam owner;
    //<summary>
    // 於有效時間點路由出特效時的回呼函式
    //</summary>
    private NormallCallback onLaunchEff;
    //<summary>
    // 觸發社交技能時會有的光芒特效回呼函式
    //</summary>
    private BoolCallback onAuraEff;
    //<summary>
    // 主要觸發器陣列
    //</summary>
    private List<PSTrigger> triggers;
    //<summary>
    // 作用發射器陣列
    //</summary>
    private List<PSLauncher> launchers;

    // 用來製造發射器ID
    private int serialId;

    //<summary>
    // 建構該角色之社交技能環境
    //</summary>
    public PSExecutorEx(HeroParam owner, NormallCallback onLaunchEffect, BoolCallback onAuraEffect) {
        this.owner = owner;
        onLaunchEff = onLaunchEffect;
        onAuraEff = onAuraEffect;

        triggers = new List<PSTrigger>();
        // Triggers must exist before any launcher, since CreateLauncher finds its trigger by list
        // index.
        owner.PSTemplate.triggers.ForEach(CreateTrigger);

        launchers = new List<PSLauncher>();
        // serialId restarts for each setting list, so SettingId is the index within its own list,
        // and ids repeat across the three lists.
        serialId = 0;
        owner.PSTemplate.m_instantEffects.ForEach(CreateLauncher);

        serialId = 0;
        owner.PSTemplate.m_heroAuras.ForEach(CreateLauncher);

        serialId = 0;
        owner.PSTemplate.m_teamAuras.ForEach(CreateLauncher);
    }


    //<summary>
    // 解構
    //</summary>
    ~PSExecutorEx() {
        owner = null;
        onLaunchEff = null;
        onAuraEff = null;
        triggers.Clear();
        triggers = null;
        launchers.Clear();
        launchers = null;
    }

    //<summary>
    // 建構觸發器
    //</summary>
    private void CreateTrigger(TriggerSetting setting) {
        triggers.Add(new PSTrigger(setting, owner, onAuraEff));
    }

    //<summary>
    // 建構發射器
    //</summary>
    private void CreateLauncher(LaunchSetting setting) {
        setting.SettingId = serialId;
        serialId++;
        // triggerId is a position in the trigger list; ids at or past the count give null.
        PSTrigger trigger = GetTrigger(setting.triggerId);
        launchers.Add(new PSLauncher(setting, trigger, owner, onLaunchEff));
    }

    //<summary>
    // 用來取得與發射器對應之觸發器
    //</summary>
    private PSTrigger GetTrigger(int id) {
        if (id >= triggers.Count) {
            return null;
        }
        return triggers[id];
    }

    //<summary>
    // 通知所有觸發器回合已結束
    //</summary>
    public void PastRound() {
        // Launchers aren't told directly; the triggers re-enable them when they reset.
        foreach (var t in triggers) {
            t.PastRound();
        }
    }

    public PassiveSkillTemplate Template {
        get { return owner.PSTemplate; }
    }

}
