using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    public interface INativeExpressAdClient
    {
        // Raised when an ad is loaded into the native express ad view.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad fails to load into the native express ad view.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when the ad is estimated to have finished opening a simple in-app
        // action. Execution should be paused during that time.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the ad is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// The ad unit id is given only here, so a view must exist before LoadAd.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId,
                                       AdSize adSize,
                                       AdPosition position);

        /// <summary>
        /// Places the view at x, y instead of at an anchored AdPosition.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId,
                                       AdSize adSize,
                                       int x,
                                       int y);

        /// <summary>
        /// The outcome arrives through OnAdLoaded or OnAdFailedToLoad.
        /// </summary>
        void LoadAd(AdRequest request);

        void ShowNativeExpressAdView();

        void HideNativeExpressAdView();

        /// <summary>
        /// Releases the view; a new CreateNativeExpressAdView is needed afterwards.
        /// </summary>
        void DestroyNativeExpressAdView();
    }
}
