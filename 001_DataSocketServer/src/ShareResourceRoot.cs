/*
 * Keeps a single root object alive across scene loads and passes a registration id on to a login
 * trigger.
 */
using UnityEngine;

///共享資源
public class ShareResourceRoot : MonoBehaviour {
	public LoginUITrigger lm = null;
	static ShareResourceRoot m_instance = null;

    void Awake()
    {
		// Only the first instance persists and applies these settings; any later copy destroys
		// itself immediately.
		if (m_instance == null){
			//地一個
			m_instance = this;
			DontDestroyOnLoad(gameObject);
			
			Screen.sleepTimeout = -1;
			Application.targetFrameRate = 45;
			
			Time.timeScale = 1;
        }
		else if (m_instance != this){
			DestroyImmediate (gameObject);
		}
    }
	public void GetGCMID(string regid)
	{
		Debug.Log(regid);
		if(lm != null)
		{
			lm.regid = regid;
		}
	}
}
