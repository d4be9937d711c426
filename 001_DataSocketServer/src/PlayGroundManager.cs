/*
 * Shows one mini-game at a time, picked from a menu, and keeps a single static instance for other
 * code to reach. Start wires the menu callback, shows the game stored in PlayGroundDataManager and
 * disables IntervalCamera. Picking from the menu stores the new type and runs the same switch
 * again; Exit re-enables IntervalCamera.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayGroundManager : MonoBehaviour
{
	public UIMenu menu;

	public UIButton menuBtn;
	public List<GameObject> m_gameObjs;

	public float[]		m_wordEffectScale;		// 由 Manager 統一控制 Root Scale
	public Transform	m_wordEffectRoot;

	/// <summary>
	/// Only the first instance to wake is kept, and OnDestroy clears it only when it is that
	/// instance, so a duplicate cannot null out the live one.
	/// </summary>
	private static PlayGroundManager m_instance = null;
	public static PlayGroundManager Ins  { get { return m_instance; } }

	public UIWarningMsg exitCheckMsg;

    void Awake() 
    {
		if( m_instance == null )
			m_instance = this;	
    }

    void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;

		menu = null;

		m_gameObjs.Clear();
		m_gameObjs = null;

		m_wordEffectScale	= null;
		m_wordEffectRoot	= null;

		exitCheckMsg = null;
    }

	void Start ()	
	{
		menu.onSelected = OnSelectGame;

		ChangeGame();

		if( IntervalCamera.Instance != null )	
		{
			IntervalCamera.Instance.SetEnable( false, true );
		}
	}

	void OnSelectGame(int gameType)	
	{
		CloseMenu();

		PlayGroundDataManager.Ins.m_curType = (PlayGroundType)gameType;

		ChangeGame();
	}

	/// <summary>
	/// m_gameObjs and m_wordEffectScale are indexed by the PlayGroundType value, so their order
	/// must match the enum: for type 2 only m_gameObjs[2] stays active and the root scale becomes
	/// m_wordEffectScale[2].
	/// </summary>
	void ChangeGame()
	{
		for (int i = 0; i < m_gameObjs.Count; i++ )
		{
			m_gameObjs[i].SetActive( i == (int)PlayGroundDataManager.Ins.m_curType );

			if( i == (int)PlayGroundDataManager.Ins.m_curType )	
			{
				m_wordEffectRoot.localScale = Vector3.one * m_wordEffectScale[i];
			}
		}
	}

	/// <summary>
	/// Exit runs only on a yes answer; the no answer has no handler.
	/// </summary>
	public void CheckLeaveScene()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo( exitCheckMsg,
		                                               new MessageResponse( Exit ),
		                                               null );

	}

	public void Exit()
	{
		if( IntervalCamera.Instance != null )	
		{
			IntervalCamera.Instance.stageName = "MainUI";
			IntervalCamera.Instance.SetEnable( true, true );
		}
	}

	public void OpenMenu() { menu.gameObject.SetActive( true  ); }
	public void CloseMenu()	{ menu.gameObject.SetActive( false ); }

	public void SetMenuBtnActive(bool a_bActive){	menuBtn.isEnabled = a_bActive;	}
}
