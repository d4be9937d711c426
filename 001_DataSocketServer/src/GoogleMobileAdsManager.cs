using System;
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
                m_instance = new GameObject("GoogleMobileAdsManager").AddComponent<GoogleMobileAdsManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public string m_interstitialUnitId = string.Empty;

    private InterstitialAd m_ad;
    private AdBack m_onReturn;
    private AdBack m_onFail;

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    void OnDestroy()
    {
        if (m_ad != null)
            m_ad.Destroy();
        m_ad = null;
    }

    public void StartInterstitial(AdBack a_onReturn, AdBack a_onFail)
    {
        m_onReturn = a_onReturn;
        m_onFail = a_onFail;
        if (m_ad != null)
            m_ad.Destroy();
        m_ad = new InterstitialAd(m_interstitialUnitId);
        m_ad.OnAdLoaded += OnLoaded;
        m_ad.OnAdFailedToLoad += OnFailed;
        m_ad.OnAdClosed += OnClosed;
        m_ad.LoadAd(new AdRequest.Builder().Build());
    }

    void OnLoaded(object a_sender, EventArgs a_args)
    {
        m_ad.Show();
    }

    void OnFailed(object a_sender, AdFailedToLoadEventArgs a_args)
    {
        if (m_onFail != null)
            m_onFail();
    }

    void OnClosed(object a_sender, EventArgs a_args)
    {
        if (m_onReturn != null)
            m_onReturn();
    }
}
