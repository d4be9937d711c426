/*
 * Internal contract for a banner ad, kept inside its assembly: create, load, show, hide and
 * destroy a view, with events for load, failure, open and close.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IBannerClient
    {
        event EventHandler<EventArgs> OnAdLoaded;
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<EventArgs> OnAdOpening;
        event EventHandler<EventArgs> OnAdClosed;
        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        void LoadAd(AdRequest request);
        void ShowBannerView();
        void HideBannerView();
        void DestroyBannerView();
    }
}
