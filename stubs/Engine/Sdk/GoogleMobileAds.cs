// Stand-in for the Google Mobile Ads Api types that the game's IBannerClient names (AdSize,
// AdRequest, AdFailedToLoadEventArgs); the rest of the Api is in the game's own ApiTypes.cs.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize { }
    public class AdRequest { }
    public class AdFailedToLoadEventArgs : EventArgs { }
}
