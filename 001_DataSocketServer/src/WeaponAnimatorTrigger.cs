/*
 * Drives a UI animator by setting its integer "UIPage" parameter to a UIPage value; each Open
 * method selects one page, the Delay variants schedule OpenWeapon or OpenStrong after delayvalue
 * seconds, and OpenMainBtn also runs the onQueryMainBtn callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponAnimatorTrigger : MonoBehaviour {//仅控制动作的执行与逻辑无关
    public Animator m_anim;
    public List<EventDelegate> onQueryMainBtn = new List<EventDelegate>();
    public float delayvalue;
    /// <summary>
    /// The enum's ordinal is what the animator receives, so reordering members changes the integers
    /// its transitions compare against.
    /// </summary>
    public enum UIPage {
        OpenMain,//只开主界面，没有武器发光效果
        OpenMainBtn,//2017.06.26更新，用于天赋部分预览时的武器
        OpenWeaponDetail,
        OpenStrong,
        OpenEvolve,
        OpenEnchant,
        OpenCut,
        OpenStone,//2017.06.26更新，将切割部分与强化de石头分离，与进化部分进行合并
    }


    public void BackToMain() {
        // BackToMain unsubscribes itself from onQueryWeapon, so a registration there fires it
        // once.
        EventDelegate.Remove(WeaponManager.Ins.onQueryWeapon, BackToMain);
        m_anim.SetInteger("UIPage", (int)UIPage.OpenMain);
    }

    public void OpenMainBtn() {
        m_anim.SetInteger("UIPage", (int)UIPage.OpenMainBtn);
        if (onQueryMainBtn != null) {
            EventDelegate.Execute(onQueryMainBtn);
        }
    }

    public void OpenWeapon() {
        m_anim.SetInteger("UIPage", (int)UIPage.OpenWeaponDetail);
    }

    public void OpenWeaponDelay() {
        // Invoke looks the method up by name, so renaming OpenWeapon makes this silently do
        // nothing.
        Invoke("OpenWeapon", delayvalue);
    }

    public void OpenStrong() {
        m_anim.SetInteger("UIPage", (int)UIPage.OpenStrong);
    }

    public void OpenStrongDelay() {
        Invoke("OpenStrong", delayvalue);
    }

    public void OpenEvolve() {
        m_anim.SetInteger("UIPage", (int)UIPage.OpenEvolve);
    }

    public void OpenEnchant() {
        m_anim.SetInteger("UIPage", (int)UIPage.OpenEnchant);
    }

	public void OpenCut() {
		m_anim.SetInteger("UIPage", (int)UIPage.OpenCut);
	}

    public void OpenStone() {
			m_anim.SetInteger("UIPage", (int)UIPage.OpenStone);
	}
}
