using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// AdMob wrapper: keeps a rewarded video and two interstitials (image and video) loaded, and loads
/// each again once it closes. A rewarded video watched to the end grants its reward through
/// AdsManager.RewardedFinished.
/// </summary>
public class AdmobAdsController : MonoBehaviour
{
    public static AdmobAdsController instance;

    const string appId = "YOUR_ADMOB_APP_ID";
    const string rewardedId = "YOUR_ADMOB_REWARDED_ID";
    const string interstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";
    const string interstitialVideoId = "YOUR_ADMOB_INTERSTITIAL_VIDEO_ID";

    public RewardBasedVideoAd rewardBasedVideo;
    public InterstitialAd interstitial;
    public InterstitialAd interstitialVideo;

    void Awake()
    {
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);

        MobileAds.Initialize(appId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardedClosed;
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedId);
        interstitial = RequestInterstitial(interstitialId);
        interstitialVideo = RequestInterstitial(interstitialVideoId);
    }

    InterstitialAd RequestInterstitial(string adUnitId)
    {
        InterstitialAd ad = new InterstitialAd(adUnitId);
        ad.OnAdClosed += HandleInterstitialClosed;
        ad.LoadAd(new AdRequest.Builder().Build());
        return ad;
    }

    public void InterAdsImage()
    {
        if (interstitial.IsLoaded())
            interstitial.Show();
    }

    public void InterAdsVideo()
    {
        if (interstitialVideo.IsLoaded())
            interstitialVideo.Show();
    }

    public void Rewarded()
    {
        if (rewardBasedVideo.IsLoaded())
            rewardBasedVideo.Show();
    }

    void HandleRewarded(object sender, Reward args)
    {
        AdsManager.instance.RewardedFinished();
    }

    void HandleRewardedClosed(object sender, EventArgs args)
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedId);
    }

    /// <summary>
    /// A shown interstitial cannot be shown again, so it is replaced by a fresh one.
    /// </summary>
    void HandleInterstitialClosed(object sender, EventArgs args)
    {
        InterstitialAd ad = (InterstitialAd)sender;
        ad.Destroy();
        if (ad == interstitial)
            interstitial = RequestInterstitial(interstitialId);
        else
            interstitialVideo = RequestInterstitial(interstitialVideoId);
    }
}
