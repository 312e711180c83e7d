using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
    public interface IBannerClient
    {
        // Raised when an ad is loaded into the banner view.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad fails to load into the banner view.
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
        void CreateBannerView(string adUnitId,
                              AdSize adSize,
                              AdPosition position);

        /// <summary>
        /// Places the banner at x, y instead of at an anchored AdPosition.
        /// </summary>
        void CreateBannerView(string adUnitId,
                              AdSize adSize,
                              int x,
                              int y);

        /// <summary>
        /// The outcome arrives through OnAdLoaded or OnAdFailedToLoad.
        /// </summary>
        void LoadAd(AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        /// <summary>
        /// Releases the view; a new CreateBannerView is needed afterwards.
        /// </summary>
        void DestroyBannerView();
    }
}
