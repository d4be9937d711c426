/*
 * Reveals a string in an NGUI UILabel one character at a time, with TweenAlpha fade-in on enable
 * and fade-out on request. Setting Text activates the object, clears the label and restarts the
 * TypeText coroutine. A click either shows the whole string at once or, once typing is done, runs
 * onFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITalkingLabel : MonoBehaviour {

	public	UILabel					m_label;
	private string					m_textString;
	private bool					m_bTextFadeIng;

	void				Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void			OnDestroy()
	{
		m_label		= null;
		m_fadeIn	= null;
		m_fadeOut	= null;
	}

	void			OnEnable()
	{
		// Each enable replays the fade from its start, and resumes typing only if no typing is
		// flagged and a string is stored.
		m_fadeIn.ResetToBeginning();
		m_fadeIn.enabled = true;	
		if(!m_bTypeText &&  m_textString != null && m_textString != string.Empty)
		{
			m_typeTextRoutine = StartCoroutine(TypeText());
		}
	}

	public void		FadeOut()
	{
		if(gameObject.activeSelf)
			m_fadeOut.enabled = true;
	}

	public void OnFadeOutFinish()
	{
		m_fadeOut.enabled = false;	
		gameObject.SetActive(false);
		m_textString = string.Empty;
	}

	public void OnAlphaFinish()
	{
		m_bTextFadeIng = false;
		StopTypeText();
		StopCoroutine("WaitForRealSeconds");
		m_label.text	= string.Empty;
		m_textForColor	= string.Empty;
		if(gameObject.activeSelf)
		m_typeTextRoutine = StartCoroutine(TypeText());
	}

	public string Text
	{
		set
		{
			// Activation comes first because Unity cannot start a coroutine on an inactive object.
			gameObject.SetActive(true);
			m_label.text	= string.Empty;
			m_textForColor	= string.Empty;
			m_textString	= value;
			StopTypeText();
			StopCoroutine("WaitForRealSeconds");
			if(gameObject.activeSelf && gameObject.activeInHierarchy && !m_bTextFadeIng)
			{
				m_typeTextRoutine = StartCoroutine(TypeText());
			}		
		}
	}

	private bool	m_bTypeText;			
	private Coroutine	m_typeTextRoutine;

	private void	StopTypeText()
	{
		if(m_typeTextRoutine != null)
		{
			StopCoroutine(m_typeTextRoutine);
			m_typeTextRoutine = null;
		}
		m_bTypeText = false;
	}

	public 	TweenAlpha	m_fadeIn;
	public	TweenAlpha	m_fadeOut;

	public	float letterPause = 0.05f;

	public	void	OnClick()
	{
		// Clearing m_bTypeText also makes a running TypeText loop break at its next letter.
		if(m_bTypeText)
		{
			m_bTypeText = false;
			StopCoroutine("TypeText");
			m_label.text	= m_textString;
		}
		else
		{
			EventDelegate.Execute(onFinish);
		}
	}

	private	string	m_textForColor		=	string.Empty;
	

	IEnumerator TypeText()
	{
		m_bTypeText = true;

		// The snapshot lets a newer Text value end this run on its next letter.
		string memString = m_textString;
		foreach (char letter in m_textString.ToCharArray())
		{
			if(memString != m_textString || !m_bTypeText)
				break;
			
			// A bracket tag is buffered and appended whole at its closing bracket, so "[ff0000]Hi"
			// adds "[ff0000]", then "H", then "i", pausing after each.
			if(letter == '[')
			{
				m_textForColor = "[";
				continue;
			}
			if(letter == ']')
			{
				m_textForColor += letter;
				m_label.text += m_textForColor;
				m_textForColor = string.Empty;
			}
			else
			{
				if(m_textForColor != string.Empty)
				{
					m_textForColor += letter;	
					continue;
				}
				else
				{
					m_label.text += letter;			
				}
			}
			
			// Real time is used so typing continues while Time.timeScale is zero.
			float	endTime = Time.realtimeSinceStartup + letterPause;
			
			while (Time.realtimeSinceStartup < endTime)
			{
				yield return null;
			}			
		}
		
		m_bTypeText = false;
	}

	public List<EventDelegate> onFinish = new List<EventDelegate>();
	
}
