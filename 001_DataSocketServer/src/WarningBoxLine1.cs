/*
 * Adds a first text line to MessageBox: Awake runs the base rebuild, then writes LineText1 to
 * m_line1's UILabel unless it is null.
 */
using UnityEngine;

public class WarningBoxLine1 : MessageBox 
{
	public Transform m_line1 = null;

	public string LineText1;
	
	/// <summary>
	/// Updates the label at once without re-running Awake, so buttons and picture are left alone.
	/// </summary>
	public static void Line1Text(Transform a_box, string a_text)
	{
		if (a_box)
		{					
			WarningBoxLine1 warningBox = a_box.GetComponent<WarningBoxLine1>();
			warningBox.LineText1 = a_text;
			warningBox.m_line1.gameObject.GetComponent<UILabel>().text = a_text;
		}
	}

	protected override void Awake()
	{
		base.Awake();		
		if (LineText1 != null)
			m_line1.gameObject.GetComponent<UILabel>().text = LineText1;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_line1 = null;
	}
}
