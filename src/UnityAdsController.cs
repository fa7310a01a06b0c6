/*
 * Wraps Unity Ads. Start initialises the SDK and sets instance. Rewarded and InterAds show the
 * rewarded or default placement only when it is ready, and each show is also logged to
 * GoogleAnalyticsV4 when that exists.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour {

    public static UnityAdsController instance;

	void Start () {
        Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
        instance = this;
	}
	
    public void Rewarded()
    {
        
        if (Advertisement.IsReady ("rewardedVideo"))
        {
            if(GoogleAnalyticsV4.instance){
                        
                        GoogleAnalyticsV4.instance.LogEvent("ads","showReward","unity",1);
                        
            }
            // Only rewarded shows register a result callback.
            var options = new ShowOptions { resultCallback = HandleShowResultUnityAdsM };
            Advertisement.Show ("rewardedVideo", options);
        }
    }


    public void InterAds()
    {
        
        if (Advertisement.IsReady ())
        {
            if(GoogleAnalyticsV4.instance){
                        
                        GoogleAnalyticsV4.instance.LogEvent("ads","showIter","unity",1);
                        
            }
            Advertisement.Show ();
        }
    }
    void HandleShowResultUnityAdsM(ShowResult result)
    {
        // Every outcome just breaks, so no reward or follow-up is triggered from here.
        switch (result)
        {
        case ShowResult.Finished:
            {
                break;
            }
        case ShowResult.Skipped:
            {

          
                break;
            }
        case ShowResult.Failed:
            {

                    
                break;
            }
        }
    }
    public bool UAdsReady()
    {
        bool result = false;
        // Checks the default placement, not "rewardedVideo", which Rewarded checks on its own.
        if(Advertisement.IsReady())
        {
            result = true;
        }
        return result;
    }
}
