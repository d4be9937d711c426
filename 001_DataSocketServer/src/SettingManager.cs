/*
 * Loads and saves the audio volumes and a notification toggle through PlayerPrefs, and forwards
 * re-download and service requests. Volumes are stored as strings and read back with
 * Convert.ToSingle in Start to place the sliders. The slider triggers write them back, apply them
 * to SoundManager and save at once.
 */
using UnityEngine;
using System;

public class SettingManager : MonoBehaviour 
{
	public UISlider 	m_BGMBar;
	public UISlider 	m_SEBar;
	
	public UIButton 	m_RecBackground;
	public GameObject 	m_RecOn;
	public GameObject 	m_RecOff;

	public GameObject	m_annBtn;

	public UIWarningMsg ReDownloadSureMsg;

	// Use this for initialization
	void Start ()
	{
		// A missing key defaults to "1", so a fresh install starts both sliders at full volume.
		m_BGMBar.value = Convert.ToSingle( PlayerPrefs.GetString("BGMVolume", "1") );
		m_SEBar.value = Convert.ToSingle( PlayerPrefs.GetString("SEVolume", "1") );
		
		// The flag is "0" for off and any other string for on, and a missing key counts as off;
		// m_RecOn and m_RecOff are always set opposite to each other.
		if("0" == PlayerPrefs.GetString("NotificationOn","0")) 
		{
			m_RecOff.SetActive(true);
			m_RecOn.SetActive(false);
		}
		else 
		{
			m_RecOff.SetActive(false);
			m_RecOn.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	public void BtnSETrigger()
	{
		PlayerPrefs.SetString("SEVolume", m_SEBar.value.ToString());
		SoundManager.Ins.SetSE( m_SEBar.value );
		
		PlayerPrefs.Save(); 
	}
	
	public void BtnBGMTrigger()
	{
		PlayerPrefs.SetString("BGMVolume", m_BGMBar.value.ToString());
		SoundManager.Ins.SetBGM( m_BGMBar.value );
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Flips the stored flag, swaps the two indicator objects to match and saves immediately.
	/// </summary>
	public void BtnRecTrigger()
	{
		if("0" == PlayerPrefs.GetString("NotificationOn","0")) 
		{
			PlayerPrefs.SetString("NotificationOn","1");
			
			m_RecOff.SetActive(false);
			m_RecOn.SetActive(true);
			
			PlayerPrefs.Save();
		}
		else 
		{
			PlayerPrefs.SetString("NotificationOn","0");
						
			m_RecOff.SetActive(true);
			m_RecOn.SetActive(false);
			
			PlayerPrefs.Save();  
		}  
	}

	/// <summary>
	/// ReDownloadSure runs only on a yes answer.
	/// </summary>
	public void OnReDownload()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo( ReDownloadSureMsg,
		                                               new MessageResponse (ReDownloadSure),
		                                               null );
	}

	public void ReDownloadSure()
	{
		AssetBundleDownloadManager.instance.ReDownload();
	}

	public void Service()
	{
		ObraRoManager.Ins.Service();
	}
}
