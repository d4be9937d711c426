/*
 * Each face of a hint box exposes write-only Title and Content setters that push text straight
 * into its two labels.
 */
using UnityEngine;

public class HintBoxBoard : MonoBehaviour
{	
	public UILabel m_title;
	public UILabel m_content;

	private void OnDestroy()
	{
		m_title = null;
		m_content = null;
	}
	
	public string Title		{ set { m_title.text = value; } }
	public string Content	{ set { m_content.text = value; } }
}
