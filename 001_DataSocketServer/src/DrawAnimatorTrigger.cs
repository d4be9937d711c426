/*
 * Sets parameters on one Animator to switch the draw screen between its pages and to step the
 * reveal sequence. UIPage values go into the "UIPage" integer, "EffectProcess" holds the reveal
 * step, and "ReDraw" is fired as a trigger.
 */
using UnityEngine;

public class DrawAnimatorTrigger : MonoBehaviour
{
	/// <summary>
	/// The numeric values are what the animator compares against: STOPINTEN is 0 and HOLDINFO is 7,
	/// so reordering or inserting members shifts every page after that point.
	/// </summary>
	public enum UIPage
	{
		STOPINTEN = 0,
		GOBACK,
		CHECKDRAW,
		DRAWEFFECT,
		DRAWONEMSG,
		DRAWTENMSG,
		DRAWAGAIN,
		HOLDINFO

    }


	public Animator m_anim;
	
	private void OnDestroy()
	{
		m_anim = null;
	}
	
    public UIButton coindraw;
	
	public void GoBackToMain()
	{
        m_anim.SetInteger("UIPage", (int)UIPage.GOBACK);
        OpenBtn();
	}
	
	public void OpenCheckMsg()
	{
        m_anim.SetInteger("UIPage", (int)UIPage.CHECKDRAW);
	}
	
	public void OpenEffect()
	{
        m_anim.SetInteger("UIPage", (int)UIPage.DRAWEFFECT);
	}
	
	public void OpenDrawOne()
	{
        m_anim.SetInteger("UIPage", (int)UIPage.DRAWONEMSG);
        CloseBtn();
	}
	
	public void OpenDrawTen()
	{
        m_anim.SetInteger("UIPage", (int)UIPage.DRAWTENMSG);
        CloseBtn();
	}
	
	public void DrawAgain()
	{
        m_anim.SetTrigger("ReDraw");
	}
	
	public void OpenTenMsg()
	{
		m_anim.SetInteger("UIPage", (int)UIPage.STOPINTEN);
	}
	
	public void OpenHoldInfo()
	{
        m_anim.SetInteger("UIPage", (int)UIPage.HOLDINFO);
	}
	
	public void SetProcess(int a_process)
	{
		m_anim.SetInteger("EffectProcess", a_process);
	}
	
	/// <summary>
	/// Reads the animator's current step and writes it back plus one, so a step of 4 becomes 5;
	/// DrawManager can also overwrite the step directly through SetProcess.
	/// </summary>
	public void NextEffectProcess()
	{
		int effectPro = m_anim.GetInteger("EffectProcess");
		m_anim.SetInteger("EffectProcess", effectPro + 1);
	}
	
	public void OpenBtn()
	{
	}
	
	public void CloseBtn()
	{
	}
}
