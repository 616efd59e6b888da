using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Platform specific AdLoader client interface.
    public interface IAdLoaderClient
    {
        /// <summary>
        /// LoadAd returns void, so its outcome is reported through these events.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad.
        void LoadAd(AdRequest request);
    }
}
