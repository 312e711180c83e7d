using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    public interface IInterstitialClient
    {
        // Raised when an ad is loaded into the interstitial.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad fails to load into the interstitial.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when the ad is estimated to have finished opening a simple in-app
        // action. Execution should be paused during that time.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the ad is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// This is the only place that takes the ad unit id, so it runs before LoadAd.
        /// </summary>
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        /// <summary>
        /// Reports whether a load has completed, so ShowInterstitial can be gated on it.
        /// </summary>
        bool IsLoaded();

        void ShowInterstitial();

        /// <summary>
        /// Releases the ad; a new CreateInterstitialAd is needed afterwards.
        /// </summary>
        void DestroyInterstitial();
    }
}
