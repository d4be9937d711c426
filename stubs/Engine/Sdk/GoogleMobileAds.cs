// Stand-in for the Google Mobile Ads Api types the game names (AdSize, AdRequest,
// AdFailedToLoadEventArgs, InterstitialAd); the rest of the Api is in the game's own ApiTypes.cs.
// An interstitial shows a blank ad: it loads on the next frame (fails with no ad unit id) and
// closes on the frame after Show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize { }
    public class AdRequest { public class Builder { public AdRequest Build() { return new AdRequest(); } } }
    public class AdFailedToLoadEventArgs : EventArgs { }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public readonly string adUnitId;
        public bool shown, destroyed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            Later(() => { if (string.IsNullOrEmpty(adUnitId)) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs()); else OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }

        public void Show() { shown = true; Later(() => { shown = false; OnAdClosed?.Invoke(this, EventArgs.Empty); }); }
        public void Destroy() { destroyed = true; }

        void Later(Action action) { new GameObject("InterstitialAd").AddComponent<NextFrame>().action = () => { if (!destroyed) action(); }; }

        class NextFrame : MonoBehaviour
        {
            public Action action;
            void Update() { Destroy(gameObject); action(); }
        }
    }
}
