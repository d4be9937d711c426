using UnityEngine;

public class PSLauncher {
    //<summary>
    // 發射設定
    //</summary>
    private LaunchSetting setting;
    //<summary>
    // 可發射條件
    //</summary>
    private PSTrigger trigger;
    //<summary>
    // 所屬角色
    //</summary>
    private HeroParam owner;
    //<summary>
    // 特效發射後的回呼函式
    //</summary>
    private NormallCallback onLaunchEffect;
    //<summary>
    // 所屬社交技能編號
    //</summary>
    private int psId;
    //<summary>
    // 是否起效中
    //</summary>
    private bool enable;

    //<summary>
    // 第一道產生
    // 通知所屬觸發器
    // 設定發射子
    //</summary>
    public PSLauncher(LaunchSetting setting, PSTrigger trigger, HeroParam owner, NormallCallback onLaunchEffect) {
        this.setting = setting;
        this.trigger = trigger;
        trigger.RegistLauncher(this);
        this.owner = owner;
        this.onLaunchEffect = onLaunchEffect;

        psId = owner.PSTemplate.ID;

        enable = true;

        EnumEventListener<PSNote>.Ins.WriteNote(setting.m_timing, TryLaunch);
    }

    //<summary>
    // 解構
    //</summary>
    ~PSLauncher() {
        EnumEventListener<PSNote>.Ins.EraseNote(setting.m_timing, TryLaunch);
        trigger = null;
        setting = null;
        owner = null;
        onLaunchEffect = null;
    }

    //<summary>
    // 在時間點判定可發射後
    // 判斷可執行效果
    // 播放被動技能動畫(選配)
    // 播放光芒出現特效(選配)
    //</summary>
    private void TryLaunch(params object[] objs) {
        // It fires only while the trigger's last check passed and this launcher has not already
        // fired in a once-per-round window.
        if (!trigger.IsFit || !enable) {
            return;
        }
        // The visual cues play only when the setting reports that the effect was actually applied.
        if (setting.TryLaunch(owner, psId)) {
            if (setting.m_displayTwinkle) {
                onLaunchEffect();
            }
            if (setting.m_animShow) {
                 PassiveSkillShow.Ins.Play(owner);
            }
            // Once-per-round launchers stay off until the trigger's PastRound calls ToEnable or a
            // Cancel happens.
            if (trigger.OncePerRound) {
                enable = false;
            }
        }
    }

    //<summary>
    // 由外部呼叫進行發射取消
    // 確定狀態解除
    //</summary>
    public void Cancel() {
        setting.Cancel(owner, psId);
        enable = true;
    }

    //<summary>
    // 由觸發器呼叫啟用發射器
    //</summary>
    public void ToEnable() {
        enable = true;
    }

}
