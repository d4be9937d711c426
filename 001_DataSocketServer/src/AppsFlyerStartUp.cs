using UnityEngine;

public class AppsFlyerStartUp : MonoBehaviour {

	// Use this for initialization
	void Start () {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");

#if UNITY_ANDROID
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");  
#endif
        AppsFlyer.trackAppLaunch();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
