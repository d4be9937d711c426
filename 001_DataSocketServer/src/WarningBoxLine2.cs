/*
 * Adds a second text line on top of WarningBoxLine1, so Awake rebuilds buttons, title and first
 * line before writing LineText2 to m_line2's label.
 */
using UnityEngine;

public class WarningBoxLine2 : WarningBoxLine1 
{
	public Transform m_line2 = null;

	public string LineText2;
	
	/// <summary>
	/// Like Line1Text, changes only the stored text and the label, without re-running Awake.
	/// </summary>
	public static void Line2Text(Transform a_box, string a_line2)
	{
		if (a_box)
		{					
			WarningBoxLine2 warningBox = a_box.GetComponent<WarningBoxLine2>();
			warningBox.LineText2 = a_line2;
			warningBox.m_line2.gameObject.GetComponent<UILabel>().text = a_line2;
		}
	}	
	
	protected override void Awake()
	{
		base.Awake();		
		if (LineText2 != null)
			m_line2.gameObject.GetComponent<UILabel>().text = LineText2;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_line2 = null;
		m_line1 = null;
	}
}
