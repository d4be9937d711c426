/*
 * Shows a reusable NGUI dialog. The static Show methods write a title, button texts, callbacks and
 * a button count into the box's fields, then call Awake by hand so labels, buttons and picture are
 * rebuilt from those fields before the object is switched on. WarningBoxLine1 and WarningBoxLine2
 * components on the same box receive their text lines in the same pass. A press goes to Accept or
 * Reject, which run the stored callback and call Sure to drop both callbacks, hide the box and
 * notify WarningSystem.Instance.
 */
using UnityEngine;

/// <summary>
/// Callback run when a box button is pressed; an accept callback runs after the box hides and drops
/// its callbacks, a reject callback before.
/// </summary>
public delegate void MessageResponse();

public class MessageBox : MonoBehaviour 
{	
	/// <summary>
	/// Only button shown when Buttons is 1; it calls Accept and shows AcceptText.
	/// </summary>
	public Transform m_sure = null;	
	public Transform m_accept = null;
	public Transform m_reject = null;
	/// <summary>
	/// Must be set whenever TitleText is not null, since Awake and Title read its Label child.
	/// </summary>
	public Transform m_title = null;
	/// <summary>
	/// May be null, in which case every picture method does nothing.
	/// </summary>
	public Transform m_picture = null;

	/// <summary>
	/// A null TitleText leaves the title label as it was; an empty one blanks it.
	/// </summary>
	public string TitleText;
	public string AcceptText;
	public string RejectText;
	/// <summary>
	/// Sure clears this after each press, so an assigned callback runs at most once.
	/// </summary>
	public MessageResponse AcceptResponse = null;
	public MessageResponse RejectResponse = null;
	
	// 按鈕圖文描述
	public DesName[] m_btnDes;
	
	/// <summary>
	/// Picks the buttons Awake shows: 1 shows only m_sure, 2 shows m_accept and m_reject, and any
	/// other value hides all three.
	/// </summary>
	public int Buttons = 2; // 預設兩個按鈕

	protected virtual void OnDestroy()
	{
		m_sure = null;	
		m_accept = null;
		m_reject = null;
		m_title = null;
		m_picture = null;

		AcceptResponse = null;
		RejectResponse = null;
	}

	/// <summary>
	/// One-button box; a null a_ButtonText falls back to m_btnDes[0].Name. Unlike ShowRetry and
	/// ShowYesNo, a_text2 is passed on unchanged, so an explicit null leaves the second line with
	/// its previous text while the default empty string blanks it.
	/// </summary>
	public static void ShowLocale( Transform a_box, string a_title, string a_text, string a_text2 = "", string a_ButtonText = null, MessageResponse a_accept = null)
	{
		if (a_box)
		{
			MessageBox messageBox = a_box.GetComponent<MessageBox>();
			if (messageBox)
			{
				messageBox.TitleText = a_title;
				messageBox.Buttons = 1;
				if ( a_ButtonText == null)
					a_ButtonText = messageBox.m_btnDes[0].Name;

				messageBox.AcceptText = a_ButtonText;
				messageBox.AcceptResponse = a_accept;
				// Re-running Awake pushes the new fields into the labels and buttons, and also
				// clears the picture.
				messageBox.Awake();
			}

			// GetComponent<MessageBox> also matches these subclasses, so on a box carrying a
			// single WarningBoxLine2 every lookup returns that one component and its Awake runs
			// again each time.
			WarningBoxLine1 warningBox = a_box.GetComponent<WarningBoxLine1>();
			if (warningBox)
			{				
				warningBox.LineText1 = a_text;
				warningBox.Awake();
			}

			WarningBoxLine2 warningBox2 = a_box.GetComponent<WarningBoxLine2>();
			if (warningBox2)
			{				
				warningBox2.LineText2 = a_text2;
				warningBox2.Awake();
			}

			NGUITools.SetActive(a_box.gameObject, true);
		}
	}
	
	/// <summary>
	/// One-button box labelled from m_btnDes[2], so m_btnDes needs at least three entries.
	/// </summary>
	public static void ShowRetry( Transform a_box, string a_title, string a_text, string a_text2 = null,  MessageResponse a_retry = null)
	{
		if (a_box)
		{
			MessageBox messageBox = a_box.GetComponent<MessageBox>();
			if (messageBox)
			{
				messageBox.TitleText = a_title;
				messageBox.Buttons = 1;
				messageBox.AcceptText = messageBox.m_btnDes[2].Name;				
				messageBox.AcceptResponse = a_retry;
				messageBox.Awake();
			}

			WarningBoxLine1 warningBox = a_box.GetComponent<WarningBoxLine1>();
			if (warningBox)
			{				
				warningBox.LineText1 = a_text;
				warningBox.Awake();
			}

			// Null becomes empty so the second line is blanked rather than left with a previous
			// box's text.
			if (a_text2 == null)
				a_text2 = string.Empty;

			WarningBoxLine2 warningBox2 = a_box.GetComponent<WarningBoxLine2>();
			if (warningBox2)
			{				
				warningBox2.LineText2 = a_text2;
				warningBox2.Awake();
			}

			NGUITools.SetActive(a_box.gameObject, true);
		}
	}
	
	/// <summary>
	/// Two-button box with m_btnDes[0] on accept and m_btnDes[1] on reject.
	/// </summary>
	public static void ShowYesNo(Transform a_box, string a_title, string a_text, string a_text2 = null, MessageResponse a_accept = null, MessageResponse a_reject = null)
	{
		if (a_box)
		{
			MessageBox messageBox = a_box.GetComponent<MessageBox>();
			if (messageBox)
			{
				messageBox.TitleText = a_title;
				messageBox.Buttons = 2;
				messageBox.AcceptText = messageBox.m_btnDes[0].Name;
				messageBox.RejectText = messageBox.m_btnDes[1].Name;
				messageBox.AcceptResponse = a_accept;
				messageBox.RejectResponse = a_reject;
				messageBox.Awake();
			}
			
			WarningBoxLine1 warningBox = a_box.GetComponent<WarningBoxLine1>();
			if (warningBox)
			{				
				warningBox.LineText1 = a_text;
				warningBox.Awake();
			}
			
			if (a_text2 == null)
				a_text2 = string.Empty;
			
			WarningBoxLine2 warningBox2 = a_box.GetComponent<WarningBoxLine2>();
			if (warningBox2)
			{				
				warningBox2.LineText2 = a_text2;
				warningBox2.Awake();
			}

			NGUITools.SetActive(a_box.gameObject, true);
		}
	}
	
	/// <summary>
	/// Sets only title, first line and the two-button layout; button texts, callbacks and second
	/// line keep what the previous call stored.
	/// </summary>
	public static void ShowSelect(Transform a_box, string a_title, string a_text)
	{
		if (a_box)
		{
			MessageBox messageBox = a_box.GetComponent<MessageBox>();
			if (messageBox)
			{
				messageBox.TitleText = a_title;
				messageBox.Buttons = 2;				
				messageBox.Awake();
			}
			
			WarningBoxLine1 warningBox = a_box.GetComponent<WarningBoxLine1>();
			if (warningBox)
			{				
				warningBox.LineText1 = a_text;
				warningBox.Awake();
			}
			NGUITools.SetActive(a_box.gameObject, true);
		}
	}
	
	/// <summary>
	/// Replaces only the callbacks and re-shows the box with the texts and button count already
	/// stored.
	/// </summary>
	public static void Show(Transform a_box, MessageResponse a_accept, MessageResponse a_reject)
	{
		if (a_box)
		{			
			MessageBox messageBox = a_box.GetComponent<MessageBox>();
			messageBox.AcceptResponse = a_accept;
			messageBox.RejectResponse = a_reject;
			messageBox.Awake();
			NGUITools.SetActive(a_box.gameObject, true);			
		}	
	}
	
	/// <summary>
	/// Overrides both button texts and re-runs Awake but does not activate the box.
	/// </summary>
	public static void Button(Transform a_box, string a_yes, string a_no)
	{
		if (a_box)
		{			
			MessageBox messageBox = a_box.GetComponent<MessageBox>();
			messageBox.AcceptText = a_yes;
			messageBox.RejectText = a_no;
			messageBox.Awake();
		}	
	}
	
	/// <summary>
	/// Writes the label directly instead of calling Awake, so buttons and picture stay as they are.
	/// </summary>
	public static void Title(Transform a_box, string a_title)
	{
		if (a_box)
		{			
			MessageBox messageBox = a_box.GetComponent<MessageBox>();
			messageBox.TitleText = a_title;
			messageBox.m_title.Find("Label").gameObject.GetComponent<UILabel>().text = a_title;
		}	
	}

	/// <summary>
	/// a_type is the Buttons value at which this button is visible. The label is written only on a
	/// visible button, so a hidden one keeps its old text until a later Awake shows it.
	/// </summary>
	void SetupButton(Transform a_button, int a_type, string a_text, EventDelegate.Callback a_fun)
	{
		if(a_button != null )
		{
			EventDelegate.Add(a_button.GetComponent<UIButton>().onClick, a_fun);
			NGUITools.SetActive(a_button.gameObject, Buttons == a_type);
			if(a_button.gameObject.activeSelf)
			{
				a_button.FindChild("Label").GetComponent<UILabel>().text = a_text;
			}
		}
	}

	/// <summary>
	/// Awake clears the picture, so this must run after any Show method on the same box or the
	/// picture is wiped.
	/// </summary>
	public void SetupPicture(SpriteDescriber a_desc)
	{
		if(m_picture != null)
			m_picture.Find("Sprite").gameObject.GetComponent<BindAtlasLoader>().LoadedBindAtlas(a_desc);
	}

	public void SetupPicture( BindAtlas a_atlas, string a_name )
	{
		if(m_picture != null)
			m_picture.Find("Sprite").gameObject.GetComponent<BindAtlasLoader>().LoadedBindAtlas(a_atlas, a_name);
	}

	void ClearPicture()
	{
		if(m_picture != null)
			m_picture.Find("Sprite").gameObject.GetComponent<BindAtlasLoader>().ClearSprite();
	}

	/// <summary>
	/// Runs when Unity wakes the component and again whenever a static method calls it. m_sure also
	/// takes AcceptText, so one-button boxes read their text from AcceptText.
	/// </summary>
	protected virtual void Awake () 
	{
		SetupButton(m_accept, 2, AcceptText, Accept);
		SetupButton(m_reject, 2, RejectText, Reject);
		SetupButton(m_sure, 1, AcceptText, Accept);
		ClearPicture();
		if (TitleText != null)
			m_title.Find("Label").gameObject.GetComponent<UILabel>().text = TitleText;
    }

	/// <summary>
	/// Shared close step: drops both callbacks, hides the box, then lets WarningSystem deactivate
	/// it too if it is the dynamic warning panel.
	/// </summary>
	void Sure()
	{
		AcceptResponse = null;
		RejectResponse = null;
		NGUITools.SetActive(gameObject, false);
		WarningSystem.Instance.WarningBoxDisableCallBack(gameObject);
	}

	void Accept()
	{
		// Captured first because Sure nulls AcceptResponse.
		MessageResponse response = AcceptResponse;
		// Runs before the response, so a response that opens a new box on this same panel keeps
		// it shown.
		Sure();
		if(response != null)
			response();
		else 
			Debug.Log("press accept");
	}

	/// <summary>
	/// Sure runs after the callback, so a reject callback that reopens this same panel has its new
	/// callbacks cleared and the panel hidden again.
	/// </summary>
	void Reject()
	{
		if(RejectResponse != null)
			RejectResponse();
		else 
			Debug.Log("press reject");
		Sure();
	}

}
