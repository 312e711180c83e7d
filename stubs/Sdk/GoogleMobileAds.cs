// Stand-in for the Google Mobile Ads SDK: there is no ad service here, so a banner or rewarded
// video asked for never loads. The event-args types are only named by the game's SDK interfaces.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[Ads] banner not loaded: no ad service");
        }

        public void Hide()
        {
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public bool IsLoaded() { return false; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Console.WriteLine("[Ads] rewarded video not loaded: no ad service");
        }
    }
}
