/*
 * Gives the game one entry point for warning dialogs and hints. Every warning call goes through
 * CreateWarningPanel, which reuses one panel under the scene's UI Root or clones m_WarningBox,
 * then fills it through the static MessageBox methods. Overloads taking a TextCategory and key
 * look the text up in StringTableManager and forward to the string versions. Because the panel is
 * shared, a new warning overwrites the texts and callbacks of one still open. Hints go to a
 * separately cached HintBox.
 */
using UnityEngine;

/// <summary>
/// 警語訊息盒子
/// </summary>
public class WarningSystem : MonoBehaviour 
{
	/// <summary>
	/// CreateWarningPanel finds the shared panel by this name, and WarningBoxDisableCallBack acts
	/// only on objects with it.
	/// </summary>
	const string WARNING_PANEL_NAME = "Warning_Pannel_Dynamic";
	const string WARNING_PANEL_TAG = "WarningPanel";
	
	/// <summary>
	/// Prefab cloned by CreateWarningPanel when no panel exists under UI Root yet.
	/// </summary>
	public Transform m_WarningBox;

	// 提示盒子範本
	public HintBox m_hintBoxPrefab;

	// 提示盒子範本實體物件
	private HintBox m_hintInstance;
	
	/// <summary>
	/// A second instance that wakes while this is set is ignored, and does not take over when the
	/// first is destroyed.
	/// </summary>
	protected static WarningSystem m_instance = null;
	/// <summary>
	/// 物件實體
	/// </summary>
	public static WarningSystem Instance
	{
		get
		{ 			
			return m_instance;
		}
	}

	/// <summary>
	/// 建構階段。
	/// 若沒建置過物件實體，則以此物件為物件實體。
	/// </summary>
	void Awake () 
	{
		if(m_instance == null)
		{		
			m_instance = this;
		}
	}

	/// <summary>
	/// 毀滅階段。
	/// </summary>
	void OnDestroy ()
	{
		// 除毀物件實體
		if(m_instance == this)
		{
			m_instance = null;
		}
		m_WarningBox = null;
		m_hintBoxPrefab = null;
		m_hintInstance = null;
	}
	
	/// <summary>
	/// Plain notice: empty second line, default button text and no callback.
	/// </summary>
	public void ShowWarningMessage( string a_Title, string a_Message)
	{
		Transform _panel = CreateWarningPanel();
		if (_panel != null)
		{
			MessageBox.ShowLocale( _panel, a_Title, a_Message, string.Empty);
		}
	}
	public void ShowWarningMessage( string a_Title, string a_Message0, string a_Message1, string a_ButtonText = null,MessageResponse a_accept = null)
	{
		Transform _panel = CreateWarningPanel();
		if (_panel != null)
		{
			MessageBox.ShowLocale( _panel, a_Title, a_Message0, a_Message1, a_ButtonText, a_accept);
		}
	}
	
	/// <summary>
	/// 顯示警語訊息可重試。
	/// </summary>
	public void ShowWarningMessageRetry( string a_Title, string a_Message,string a_Message2 = null, MessageResponse a_accept = null)
	{
		Transform _panel = CreateWarningPanel();	
		if (_panel != null)
		{
			MessageBox.ShowRetry( _panel, a_Title, a_Message, a_Message2, a_accept);
		}
	}	
	
	/// <summary>
	/// 顯示警語是否訊息。
	/// </summary>
	public void ShowWarningMessageYesNo( string a_Title, string a_Message, string a_Message2 = null, MessageResponse a_accept = null, MessageResponse a_reject = null, string a_accept_text = "", string a_reject_text = "")
	{
		Transform _panel = CreateWarningPanel();	
		if (_panel != null)
		{
			MessageBox.ShowYesNo( _panel, a_Title, a_Message, a_Message2, a_accept, a_reject);			
			// Button texts default to empty, so they replace the defaults only when at least one
			// is given, and the other is then drawn empty; for example accept "OK" with reject ""
			// shows OK and a blank reject button.
			if (a_accept_text != string.Empty || a_reject_text != string.Empty)
				MessageBox.Button( _panel, a_accept_text, a_reject_text);
		}
	}

	public void ShowWarningMessage(TextCategory a_titleCategory, string a_TitleKey, TextCategory a_MessageCategory, string a_MessageKey)
	{
		ShowWarningMessage(StringTableManager.Instance.GetString(a_titleCategory, a_TitleKey), StringTableManager.Instance.GetString(a_MessageCategory, a_MessageKey));
	}
	public void ShowWarningMessage(string a_Title, TextCategory a_MessageCategory, string a_MessageKey)
	{
		ShowWarningMessage(a_Title, StringTableManager.Instance.GetString(a_MessageCategory, a_MessageKey));
	}

	public void ShowWarningMessage(TextCategory a_titleCategory, string a_TitleKey, string a_Message)
	{
		ShowWarningMessage(StringTableManager.Instance.GetString(a_titleCategory, a_TitleKey), a_Message);
	}

	/// <summary>
	/// Always looks up the second line, unlike the Retry and YesNo overloads, which skip the lookup
	/// when the key is null.
	/// </summary>
	public void ShowWarningMessage(TextCategory a_titleCategory, string a_TitleKey, TextCategory a_Message0Category, string a_Message0Key, TextCategory a_Message1Category, string a_Message1Key)
	{
		ShowWarningMessage( StringTableManager.Instance.GetString(a_titleCategory, a_TitleKey), 
			StringTableManager.Instance.GetString(a_Message0Category, a_Message0Key), 
			StringTableManager.Instance.GetString(a_Message1Category, a_Message1Key), null, null);
	}

	/// <summary>
	/// 顯示警語訊息可重試。
	/// </summary>
	public void ShowWarningMessageRetry(TextCategory a_titleCategory, string a_TitleKey, TextCategory a_MessageCategory, string a_MessageKey, TextCategory a_Message2Category = TextCategory.SystemMsg, string a_Message2Key = null, MessageResponse a_accept = null)
	{		
		// A null a_Message2Key skips the lookup and passes null, which ShowRetry turns into an
		// empty second line.
		ShowWarningMessageRetry(
			StringTableManager.Instance.GetString(a_titleCategory, a_TitleKey), 
			StringTableManager.Instance.GetString(a_MessageCategory, a_MessageKey),
			a_Message2Key == null ? null : StringTableManager.Instance.GetString(a_Message2Category, a_Message2Key),
			a_accept);
	}	

	/// <summary>
	/// 顯示警語是否訊息。
	/// </summary>
	public void ShowWarningMessageYesNo(TextCategory a_titleCategory, string a_TitleKey, TextCategory a_MessageCategory, string a_MessageKey, TextCategory a_Message2Category = TextCategory.SystemMsg, string a_Message2Key = null, MessageResponse a_accept = null, MessageResponse a_reject = null)
	{
		ShowWarningMessageYesNo(
			StringTableManager.Instance.GetString(a_titleCategory, a_TitleKey), 
			StringTableManager.Instance.GetString(a_MessageCategory, a_MessageKey),
			a_Message2Key == null ? null : StringTableManager.Instance.GetString(a_Message2Category, a_Message2Key),
			a_accept, a_reject);
	}
	
	/// <summary>
	/// 顯示警語是否訊息。
	/// </summary>
	public void ShowWarningMessageYesNo(TextCategory a_titleCategory, string a_TitleKey, string a_Message, TextCategory a_Message2Category = TextCategory.SystemMsg, string a_Message2Key = null, MessageResponse a_accept = null, MessageResponse a_reject = null)
	{
		ShowWarningMessageYesNo(
			StringTableManager.Instance.GetString(a_titleCategory, a_TitleKey), 
			a_Message,
			a_Message2Key == null ? null : StringTableManager.Instance.GetString(a_Message2Category, a_Message2Key),
			a_accept, a_reject);		
	}
	
	/// <summary>
	/// 顯示警語是否訊息。
	/// </summary>
	public void ShowWarningMessageYesNo(string a_Title, TextCategory a_MessageCategory, string a_MessageKey, TextCategory a_Message2Category = TextCategory.SystemMsg, string a_Message2Key = null, MessageResponse a_accept = null, MessageResponse a_reject = null)
	{
		ShowWarningMessageYesNo(
			a_Title, 
			StringTableManager.Instance.GetString(a_MessageCategory, a_MessageKey),
			a_Message2Key == null ? null : StringTableManager.Instance.GetString(a_Message2Category, a_Message2Key),
			a_accept, a_reject);	
	}
	
	/// <summary>
	/// 顯示警語是否訊息。
	/// </summary>
	public void ShowWarningMessageYesNo(string a_Title, string a_Message, TextCategory a_Message2Category = TextCategory.SystemMsg, string a_Message2Key = null, MessageResponse a_accept = null, MessageResponse a_reject = null)
	{
		// Only the second line comes from the string table; title and message are used as given.
		ShowWarningMessageYesNo(
			a_Title, 
			a_Message, 
			a_Message2Key == null ? null : StringTableManager.Instance.GetString(a_Message2Category, a_Message2Key),
			a_accept, a_reject);		
	}

	public void ShowWarningMessage(UIWarningMsg a_msg, MessageResponse a_accept = null)
	{
		// An empty m_nameStrTag on sub_content is treated as no second line, and its Name is not
		// read.
		if (a_msg.sub_content.m_nameStrTag != string.Empty)
			ShowWarningMessage( a_msg.title.Name, a_msg.content.Name, a_msg.sub_content.Name, null, a_accept);
		else
			ShowWarningMessage( a_msg.title.Name, a_msg.content.Name, string.Empty, null, a_accept);
	}

	public void ShowWarningMessageRetry(UIWarningMsg a_msg, MessageResponse a_accept = null)
	{
		ShowWarningMessageRetry(	a_msg.title.Name, a_msg.content.Name, 
			a_msg.sub_content.m_nameStrTag == string.Empty ? null : a_msg.sub_content.Name,
			a_accept);
	}

	public void ShowWarningMessageYesNo(UIWarningMsg a_msg, MessageResponse a_accept = null, MessageResponse a_reject = null)
	{
		ShowWarningMessageYesNo(	a_msg.title.Name, a_msg.content.Name, 
			a_msg.sub_content.m_nameStrTag == string.Empty ? null : a_msg.sub_content.Name,
			a_accept, a_reject);
	}

	/// <summary>
	/// Sets the picture on the shared panel without activating it; a later show call's Awake clears
	/// it, so this must follow the show call.
	/// </summary>
	public void ShowWarningPicture(SpriteDescriber a_desc)
	{
		Transform _panel = CreateWarningPanel();	
		if (_panel != null)
		{
			MessageBox messagebox = _panel.GetComponent<MessageBox>();
			messagebox.SetupPicture(a_desc);
		}
	}
	public void ShowWarningPicture(BindAtlas a_atlas, string a_name)
	{
		Transform _panel = CreateWarningPanel();	
		if (_panel != null)
		{
			MessageBox messagebox = _panel.GetComponent<MessageBox>();
			messagebox.SetupPicture( a_atlas, a_name);
		}
	}

	// 建立警語訊息
	Transform CreateWarningPanel() 
	{
		// Without a UI Root nothing is created and null is returned, which every caller here
		// checks before showing.
		GameObject go = GameObject.Find("UI Root");
	    if (go) 
		{
	      	// An existing panel, shown or hidden, is reused, so successive warnings share one
	      	// panel.
	      	Transform p = go.transform.Find(WARNING_PANEL_NAME);
	      	if (p) 
				return p;
	      
	      	// 建立警語面板實體物件	      	
	      	Transform panel = Instantiate(m_WarningBox) as Transform;
	      	// The name must match WARNING_PANEL_NAME, or the next call would create another panel
	      	// and WarningBoxDisableCallBack would ignore this one.
	      	panel.name = WARNING_PANEL_NAME;
	      	panel.parent = go.transform;
	      	// Setting parent keeps the world position, so local position and scale are reset to
	      	// sit the clone at the root's origin at unit scale.
	      	panel.localPosition = new Vector3(0f, 0f, 0f);
	      	panel.localScale = new Vector3(1f, 1f, 1f);
	      	return panel;
	    }
	    return null;
	}
		
	/// <summary>
	/// Called from MessageBox.Sure on every close; objects with other names are left as they are.
	/// </summary>
	public void WarningBoxDisableCallBack( GameObject a_obj)
	{
		if(a_obj.name == WARNING_PANEL_NAME)
		{
			a_obj.SetActive(false);
		}
	}

	/// <summary>
	/// 顯示提示視窗。
	/// </summary>
	public void ShowHint (string title, string content ) 
	{
		// Every hint goes to the one cached HintBox.
		HintBox hintBox = GetHintPanel();
		hintBox.ShowMessage(title, content);
	}

	public void ShowHint (TextCategory a_titleCategory, string a_TitleKey, TextCategory a_MessageCategory, string a_MessageKey)
	{
		ShowHint(StringTableManager.Instance.GetString(a_titleCategory, a_TitleKey), StringTableManager.Instance.GetString(a_MessageCategory, a_MessageKey));
	}

	/// <summary>
	/// 重置提示訊息為 null
	/// </summary>
	public void SetHintBoxNull()
	{
		// Forgets the cached box without destroying it, so the next hint clones a new one.
		m_hintInstance = null;
	}

	/// <summary>
	/// 取得提示訊息物件實體。
	/// </summary>
	/// <returns>
	/// 提示訊息物件實體。
	/// </returns>
	HintBox GetHintPanel() 
	{
		// Unity's overloaded != treats a destroyed HintBox as null, so a destroyed cached box is
		// recreated below.
		if(m_hintInstance != null)
		{
			return m_hintInstance;
		}
		
	    GameObject go = GameObject.Find("UI Root");
	    if (go) 
		{
	      	// 建立提示訊息物件實體
	      	m_hintInstance = Instantiate(m_hintBoxPrefab) as HintBox;
	      	// Unlike the warning panel, the hint box is found again only through the cache, never
	      	// by this name.
	      	m_hintInstance.name = "DynamicHintBox";
	      	m_hintInstance.transform.parent = go.transform;
	      	m_hintInstance.transform.localPosition = Vector3.zero;
	      	m_hintInstance.transform.localScale = Vector3.one;
	      	return m_hintInstance;
	    }
	    return null;
	}
}
