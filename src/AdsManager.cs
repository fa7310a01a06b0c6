/*
 * Decides when, and from which network, an ad is shown, as a singleton that persists across
 * scenes. Callers ask for an interstitial through ShowAds, which waits out the cooldown in
 * timerInterAds and then lets InterVideo pick Unity Ads, an AdMob video or an AdMob image by the
 * turnAd alternation. Each ad shown shortens the next cooldown. Rewarded ads are requested through
 * RewardedAds and shown by Update two seconds later, and RewardedFinished passes a finished reward
 * to the AdsFinished event and to each UI singleton that exists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty delegate, so invoking it in RewardedFinished does not throw when
    /// nothing has subscribed.
    /// </summary>
    public event System.Action AdsFinished = delegate {};
    public static AdsManager instance;
	[HideInInspector]
	public bool noAds;
    /// <summary>
    /// Counts ShowAds calls that got past the cooldown, including ones blocked by noAds; it is
    /// reset to 0 whenever an interstitial is actually shown.
    /// </summary>
    public int showResult;
	/// <summary>
	/// 1 means Unity Ads is tried first and 2 means AdMob is tried first; it is set to 2 after a
	/// Unity ad and to 1 after an AdMob ad, so the networks take turns.
	/// </summary>
	public int turnAd =1;
	private int showInter = 3;
	public int frequency = 4;
    private bool beginReward;
    /// <summary>
    /// Cooldown applied after the next ad. Each ad takes 10 off: the Unity paths stop at 80 and the
    /// AdMob paths at 60. For example it goes 150, 140, … 80 through Unity ads, then 70 and 60 once
    /// AdMob ads show.
    /// </summary>
    private float timerAdsFrequence = 150f;
    private float timer=2f;
	/// <summary>
	/// Seconds left before ShowAds will show another interstitial; Update counts it down from its
	/// starting value of 90.
	/// </summary>
	public float timerInterAds = 90f;
	// Use this for initialization
	void Awake()
	{
        // A second copy destroys itself, so instance keeps pointing at the first.
        if(instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);
        noAds = ObscuredPrefs.GetBool("DisableAds");

		
	}
	public void RewardedAds()
	{
        // Requesting a reward also shortens the interstitial cooldown (floor 80) and restarts it,
        // so an interstitial does not follow right after the reward.
        if(timerAdsFrequence > 80f) timerAdsFrequence -= 10f;
        timerInterAds = timerAdsFrequence;
        // Update shows the reward once this 2-second delay runs out.
        timer = 2f;
        beginReward = true;
		
	}

    public bool GetReadyAds()
    {
        bool result = false;
        // Only the AdMob rewarded video is checked, not Unity Ads.
        if(AdmobAdsController.instance.rewardBasedVideo.IsLoaded())
        {
            result = true;
        }
        return result;
    }

	public void ShowAds()
	{
        // While the cooldown is running, the call is dropped without being counted.
        if(timerInterAds > 0) return;
        showResult++;
		if(!noAds)
		{
            
				InterVideo();
			
		}
		
		
	}

    public void InterImage()
    {
        

            if(AdmobAdsController.instance.interstitial.IsLoaded())
            {
                // Sets a fixed 60-second cooldown and leaves timerAdsFrequence and turnAd
                // unchanged.
                timerInterAds = 60;
                            showResult = 0;
                            showInter++;
                            AdmobAdsController.instance.InterAdsImage();
            }

        
    }
	public void InterVideo()
	{
		
		
			if(turnAd == 1)
			{
                            // Unity Ads gets priority on this turn, with AdMob video and then
                            // AdMob image as fallbacks. If nothing is loaded, no ad shows and the
                            // cooldown stays expired, so the next ShowAds tries again.
                            if(UnityAdsController.instance.UAdsReady())
                            {
                                if(timerAdsFrequence > 80f) timerAdsFrequence -= 10f;
                                timerInterAds = timerAdsFrequence;
                                showResult = 0;
                            if(FBController.instance)FBController.instance.LogAd("UI");
                                showInter++;
                                UnityAdsController.instance.InterAds();
                                turnAd = 2;
                            }
                            else
                            if(AdmobAdsController.instance.interstitialVideo.IsLoaded())
                            {
                                if(timerAdsFrequence > 60f) timerAdsFrequence -= 10f;
                                timerInterAds = timerAdsFrequence;
                                showResult = 0;
                                if(FBController.instance)FBController.instance.LogAd("AI");
                                showInter++;
                                AdmobAdsController.instance.InterAdsVideo();
                                turnAd = 1;
                            }
                            else
                            if(AdmobAdsController.instance.interstitial.IsLoaded())
                            {
                            if (timerAdsFrequence > 60f) timerAdsFrequence -= 10f;
                            timerInterAds = timerAdsFrequence;
                            showResult = 0;
                            if (FBController.instance) FBController.instance.LogAd("AI");
                            showInter++;
                            AdmobAdsController.instance.InterAdsImage();
                            turnAd = 1;
                            
                            }
			}else
			{
                            // On turn 2 the order is reversed: AdMob video, then AdMob image, then
                            // Unity Ads.
                            if(AdmobAdsController.instance.interstitialVideo.IsLoaded())
                            {
                                if(timerAdsFrequence > 60f) timerAdsFrequence -= 10f;
                                timerInterAds = timerAdsFrequence;
                                showResult = 0;
                            if(FBController.instance)FBController.instance.LogAd("AI");
                                showInter++;
                                AdmobAdsController.instance.InterAdsVideo();
                                turnAd = 1;
                            }
                            else
                            if(AdmobAdsController.instance.interstitial.IsLoaded())
                            {
                            if (timerAdsFrequence > 60f) timerAdsFrequence -= 10f;
                            timerInterAds = timerAdsFrequence;
                            showResult = 0;
                            if(FBController.instance)FBController.instance.LogAd("AI");
                            showInter++;
                               AdmobAdsController.instance.InterAdsImage();
                            turnAd = 1;
                            }
                            else
                            if(UnityAdsController.instance.UAdsReady())
                            {
                                if(timerAdsFrequence > 80f) timerAdsFrequence -= 10f;
                                timerInterAds = timerAdsFrequence;
                                showResult = 0;
                            if(FBController.instance)FBController.instance.LogAd("UI");
                                showInter++;
                                UnityAdsController.instance.InterAds();
                                turnAd = 2;
                            }
			}
		
	
	}
	
	
	
	
	
	// Update is called once per frame
	void Update()
	{
        // Stops counting once it is just below zero; ShowAds treats any value not above 0 as
        // ready.
        if(timerInterAds>=0f)timerInterAds -= Time.deltaTime;
        if(beginReward&&timer>0)
        {
            timer-=Time.deltaTime;
        }
        else 
        if(beginReward&&timer<=0)
        {
            // Uses the same alternation as interstitials: Unity on turn 1 if it is ready,
            // otherwise the AdMob rewarded video. Only the Unity path calls RewardedFinished here,
            // right after asking Unity Ads to show.
            if(turnAd==1&&UnityAdsController.instance.UAdsReady())
				{
                    if(FBController.instance)FBController.instance.LogAd("UR");
					UnityAdsController.instance.Rewarded();
                    RewardedFinished();
                    turnAd = 2;
				}else if(AdmobAdsController.instance.rewardBasedVideo.IsLoaded())
				{
                    if(FBController.instance)FBController.instance.LogAd("AR");
					AdmobAdsController.instance.Rewarded();
                    turnAd = 1;
				}
            
            
            // The request is cleared whether or not an ad was shown, so if neither network is
            // ready the reward request is dropped.
            timer = 1f;
            beginReward = false;
        }


	}
    public void RewardedFinished()
    {
        // Subscribers run first, then each UI singleton that currently exists gets BeginAds;
        // absent ones are skipped.
        AdsFinished();
        if(UI_Garage_controller.instance)
        {
                UI_Garage_controller.instance.BeginAds();
        }
        if(UI_Controller.instance)
        {
            UI_Controller.instance.BeginAds();
        }
        if(MP_UI.instance)
        {
            MP_UI.instance.BeginAds();
        }
        if(UI_DailyModeResult.instance)
        {
            UI_DailyModeResult.instance.BeginAds();
        }
    }
}
