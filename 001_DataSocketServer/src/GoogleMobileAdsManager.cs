/*
 * Ins makes a manager on a persistent object the first time it is read with none set. Each
 * StartInterstitial builds a separate ad that shows itself as soon as it loads. The ad is
 * destroyed after a failed load or after it is closed, and then the matching callback runs.
 */
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Shows one interstitial ad per request: a_onReturn runs when the shown ad is closed, a_onFail
/// when no ad could be loaded.
/// </summary>
public class GoogleMobileAdsManager : MonoBehaviour
{
    static GoogleMobileAdsManager m_instance;

    public static GoogleMobileAdsManager Ins
    {
        get
        {
            if (m_instance == null)
            {
                // DontDestroyOnLoad keeps this made object across scene loads; a scene-placed
                // instance only sets itself in Awake.
                m_instance = new GameObject("GoogleMobileAdsManager").AddComponent<GoogleMobileAdsManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public string m_interstitialUnitId = string.Empty;

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    public void StartInterstitial(AdBack a_onReturn, AdBack a_onFail)
    {
        InterstitialAd ad = new InterstitialAd(m_interstitialUnitId);
        // Shows the ad as soon as it has loaded.
        ad.OnAdLoaded += (sender, args) => ad.Show();
        ad.OnAdFailedToLoad += (sender, args) =>
        {
            ad.Destroy();
            if (a_onFail != null)
                a_onFail();
        };
        ad.OnAdClosed += (sender, args) =>
        {
            ad.Destroy();
            if (a_onReturn != null)
                a_onReturn();
        };
        // The request goes out only after all handlers are attached, so load, failure and close
        // all reach them.
        ad.LoadAd(new AdRequest.Builder().Build());
    }
}
