using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook analytics: starts the SDK once and logs ad shows and the end of the tutorial as app
/// events. Nothing is logged before the SDK is initialised.
/// </summary>
public class FBController : MonoBehaviour
{
    public static FBController instance;

    void Awake()
    {
        if (instance != null) { Destroy(gameObject); return; }
        instance = this;
        DontDestroyOnLoad(gameObject);

        if (FB.IsInitialized)
            FB.ActivateApp();
        else
            FB.Init(InitCallback);
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
            FB.ActivateApp();
    }

    /// <summary>
    /// type is the provider and kind from AdsManager: "UI"/"AI" Unity or AdMob interstitial,
    /// "UR"/"AR" Unity or AdMob rewarded.
    /// </summary>
    public void LogAd(string type)
    {
        if (!FB.IsInitialized)
            return;
        var parameters = new Dictionary<string, object>();
        parameters["type"] = type;
        FB.LogAppEvent("ad_show", null, parameters);
    }

    public void LogCompletedTutorialEvent(string contentId, bool success)
    {
        if (!FB.IsInitialized)
            return;
        var parameters = new Dictionary<string, object>();
        parameters[AppEventParameterName.ContentID] = contentId;
        parameters[AppEventParameterName.Success] = success ? 1 : 0;
        FB.LogAppEvent(AppEventName.CompletedTutorial, null, parameters);
    }
}
