/*
 * Wraps Amplitude event logging for multiplayer, crate, upgrade, location and tutorial actions.
 * Each method builds a one-entry property dictionary and logs it under a category event name,
 * mostly "MP" or "Single". instance is assigned in Start, so callers that reach it before this
 * object's Start has run see null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticEvents : MonoBehaviour {
    
    public static AnalyticEvents instance;
	// Use this for initialization
	void Start () {
		instance = this;
	}
	

    public void MP_GetAccess()
    {
        var properties = new Dictionary<string, object>() { { "Actions", "getAccess" }};
        Amplitude.Instance.logEvent("MP", properties);
    }
    public void MP_FuelAds()
    {
        var properties = new Dictionary<string, object>() { { "Actions", "fuel ads" }};
        Amplitude.Instance.logEvent("MP", properties);
    }
    public void Single_FuelAds()
    {
        var properties = new Dictionary<string, object>() { { "Actions", "single fuel ads" }};
        Amplitude.Instance.logEvent("Single", properties);
    }
    public void MP_x2()
    {
        var properties = new Dictionary<string, object>() { { "Actions", "reward x2" }};
        Amplitude.Instance.logEvent("MP", properties);
    }
    public void MP_Result(string _position)
    {
        // A multiplayer result also submits the value 5 to the leaderboard when AchievementSet
        // exists, whatever position is passed.
        if (AchievementSet.instance)
        {
            AchievementSet.instance.SetScoreLeaderboard(5);
        }
        var properties = new Dictionary<string, object>() { { "Result", _position}};
        Amplitude.Instance.logEvent("MP", properties);
    }

    public void MP_LevelBeginRace()
    {

        var properties = new Dictionary<string, object>() { { "Actions", "Begin Race Level" } };
        Amplitude.Instance.logEvent("MP", properties);
    }

    public void MP_MainMenuBeginRace()
    {
        var properties = new Dictionary<string, object>() { { "Actions", "Main Menu Begin Race" } };
        Amplitude.Instance.logEvent("MP", properties);
    }
    public void MP_LeaveFindPlayer()
    {
        var properties = new Dictionary<string, object>() { { "Actions", "Leave Find Player" } };
        Amplitude.Instance.logEvent("MP", properties);
    }

    public void MP_OpenCrate(string _type)
    {
        // The crate type goes into the value; for example _type "gold" gives {"Crate": "open
        // gold"}.
        var properties = new Dictionary<string, object>() { { "Crate", "open " + _type } };
        Amplitude.Instance.logEvent("MP", properties);
    }
    public void Tutorial_Step(int _step)
    {
        var properties = new Dictionary<string, object>() { { "Tutorial", "step " + _step } };
        // The step number is appended to the text, so 3 gives "step 3". This method logs under
        // "SINGLE", spelled differently from the "Single" used by the other single-player methods.
        Amplitude.Instance.logEvent("SINGLE", properties);
    }
    public void MP_BuyCrate(string _type, string _typeAction)
    {
        // Type and action are joined with spaces; for example ("epic", "coins") gives "buy epic
        // coins".
        var properties = new Dictionary<string, object>() { { "Crate", "buy " + _type + " " + _typeAction } };
        Amplitude.Instance.logEvent("MP", properties);
    }

    public void MP_Upgrade(string _type, string _count)
    {
        // Here the key itself varies: _type "engine" with _count "2" logs {"upgrade engine": "2"}.
        var properties = new Dictionary<string, object>() { { "upgrade " + _type, _count} };
        Amplitude.Instance.logEvent("MP", properties);
    }

    public void MP_VisUpgrade(string _type)
    {
        // The key is fixed, trailing space included, and the type is the value.
        var properties = new Dictionary<string, object>() { { "vis upgrade ", _type } };
        Amplitude.Instance.logEvent("MP", properties);
    }

    public void Single_LootBox(string _action)
    {
        var properties = new Dictionary<string, object>() { { "lootbox", _action } };
        Amplitude.Instance.logEvent("Single", properties);
    }
    public void Single_Location(string _action, string _name)
    {
        // The location name is the key and the action is its value.
        var properties = new Dictionary<string, object>() { { _name, _action } };
        Amplitude.Instance.logEvent("Single", properties);
    }
}
