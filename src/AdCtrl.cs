/*
 * Registers itself as Instance in Awake and requests a banner there, so HideBanner needs Awake to
 * have run. Rewarded video goes through the SDK's shared RewardBasedVideoAd, so
 * IsRewardedVideoAvaiable reports true only after a LoadAdmobRewarded request has loaded.
 */
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// AdMob banner and rewarded video.
/// </summary>
public class AdCtrl : MonoBehaviour
{
    private const string BannerAdUnitId = "YOUR_ADMOB_BANNER_ID";
    private const string RewardedAdUnitId = "YOUR_ADMOB_REWARDED_ID";

    public static AdCtrl Instance { get; private set; }

    private BannerView bannerView;

    #region GameManager Method

    private void Awake()
    {
        Instance = this;
        bannerView = new BannerView(BannerAdUnitId, AdSize.Banner);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    #endregion

    #region Public Method

    public bool IsRewardedVideoAvaiable()
    {
        return RewardBasedVideoAd.Instance.IsLoaded();
    }

    public void LoadAdmobRewarded()
    {
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), RewardedAdUnitId);
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    #endregion
}
