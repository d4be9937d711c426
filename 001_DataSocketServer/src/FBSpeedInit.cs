/*
 * On start, signs out any current Facebook session, initializes the SDK with a fixed app id, and
 * reports app activation once init finishes.
 */
using UnityEngine;
using Facebook;
public class FBSpeedInit : MonoBehaviour {

	private string m_fbAppId = "YOUR_FACEBOOK_APP_ID";
	void Start () {
		if(FB.IsLoggedIn)
			FB.Logout();
		FB.Init(OnFBInitComplete, m_fbAppId, true, true, true, false, true);
	}

	private void OnFBInitComplete(){
		FB.ActivateApp();
	}
}
