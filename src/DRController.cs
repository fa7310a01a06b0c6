/*
 * Keeps the persistent daily-reward state in ObscuredPrefs under rewardCurr and
 * dailyRewardTimeStamp: the index of today's reward in rewardList and the epoch second when the
 * next one unlocks. PlayerInfo.Load sets rewardCurr and then calls LoadData, which marks the
 * controller loaded and may open the garage's daily-reward window. Later loads of the menu scene
 * reopen the window when a reward can be claimed. SetNextReward, called after a claim, moves the
 * unlock time a day ahead and wraps the index to zero after the last reward.
 */
using UnityEngine;
using NiobiumStudios;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;

public class DRController : MonoBehaviour
{
	public static DRController instance;

	public int rewardCurr;
	public long dailyRewardTimeStamp;

	public CrateData_Item[] rewardList;

	public bool isLoaded;
	public bool isNew;

	void Awake()
	{
		// Keeps one instance across scenes; a second copy, created when a scene reloads, destroys
		// itself before it touches the static.
		if (instance != null && instance != this) {
			Destroy (gameObject);
			return;
		}

		instance = this;

		DontDestroyOnLoad (gameObject);
		DontDestroyOnLoad (this);
	}

	void Start()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void Update()
	{

	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Unity's overloaded null checks stop the handler from acting after this object is
		// destroyed, because the sceneLoaded subscription is not removed anywhere shown.
		if (!this || !gameObject || !instance)
			return;

		if(scene.name == "menu")
		{

			// A first-time player sees the window once, on the next menu load, and isNew is then
			// cleared; until isLoaded is set, nothing opens.
			if(isNew && isLoaded)
			{
				isNew = false;
				UI_Garage_controller.instance.winDailyRewards.SetActive (true);
			}
			else if(!isNew && isLoaded)
			{
					if(DRController.instance.IsAvailable ())
					UI_Garage_controller.instance.winDailyRewards.SetActive (true);
			}
		}
	}

	public void LoadData()
	{

		// A missing key for either value marks a first run.
		if (!ObscuredPrefs.HasKey ("rewardCurr") || !ObscuredPrefs.HasKey ("dailyRewardTimeStamp")) 
		{
			isNew = true;
		}


		// Время сейчас
		long timestampNow = (long)NiobiumStudios.DailyRewardsCore<NiobiumStudios.DailyRewards>.GetInstance(0).now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;

		// With no saved timestamp the unlock time defaults to now, so the first reward can be
		// claimed at once.
		dailyRewardTimeStamp = ObscuredPrefs.GetLong ("dailyRewardTimeStamp", timestampNow);

		// Грузим информацию

		long allSec = dailyRewardTimeStamp - timestampNow;
		Debug.Log ("До смены награды осталось: " + allSec);

		// Writes back the rewardCurr that the caller set beforehand, so PlayerInfo.Load must
		// assign it before calling this method.
		ObscuredPrefs.SetInt ("rewardCurr", rewardCurr);
		ObscuredPrefs.SetLong ("dailyRewardTimeStamp", dailyRewardTimeStamp);
		ObscuredPrefs.Save ();

		Debug.Log ("Текущая награда: " + rewardCurr);

		// On a first run the window is not opened here; OnSceneLoaded opens it instead.
		if(!isNew)
			if(IsAvailable())
		UI_Garage_controller.instance.winDailyRewards.SetActive (true);

		isLoaded = true;
	}

	public string GetTimerAsString()
	{
		string str = string.Empty;

		long timestampNow = (long)NiobiumStudios.DailyRewardsCore<NiobiumStudios.DailyRewards>.GetInstance(0).now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
		long allSec = dailyRewardTimeStamp - timestampNow;

		// Builds dd:hh:mm:ss with non-positive parts shown as 00, so an unlock time that has
		// passed reads 00:00:00:00; 3725 seconds gives 00:01:02:05.
		TimeSpan t = TimeSpan.FromSeconds( allSec );

		str = string.Empty;
		// Дни
		if (t.Days > 0) {
			if (t.Days < 10)
				str += "0";
			
			str += ""+t.Days;
		} else {
			str += "00";
		}
		str += ":";

		// Часы
		if (t.Hours > 0) {
			if (t.Hours < 10)
				str += "0";
			
			str += ""+t.Hours;
		} else {
			str += "00";
		}
		str += ":";

		// Минуты
		if (t.Minutes > 0) {
			if (t.Minutes < 10)
				str += "0";

			str += ""+t.Minutes;
		} else {
			str += "00";
		}
		str += ":";

		// Секунды
		if (t.Seconds > 0) {
			if (t.Seconds < 10)
				str += "0";
			
			str += ""+t.Seconds;
		} else {
			str += "00";
		}

		return str;
	}

	public bool IsAvailable()
	{
		long timestampNow = (long)NiobiumStudios.DailyRewardsCore<NiobiumStudios.DailyRewards>.GetInstance(0).now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
		long allSec = dailyRewardTimeStamp - timestampNow;

		if (allSec <= 0) {
			return true;
		}
		return false;
	}

	public void SetNextReward()
	{
		long timestampNow = (long)NiobiumStudios.DailyRewardsCore<NiobiumStudios.DailyRewards>.GetInstance(0).now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
		// The next unlock is 86400 seconds after the claim, not after the previous unlock time.
		dailyRewardTimeStamp = timestampNow + 60 * 60 * 24;
		rewardCurr++;

		// Wraps the index: with 7 rewards, index 6 advances to 7 and becomes 0.
		if (rewardCurr >= rewardList.Length) {
			rewardCurr = 0;
		}

		ObscuredPrefs.SetInt ("rewardCurr", rewardCurr);
		ObscuredPrefs.SetLong ("dailyRewardTimeStamp", dailyRewardTimeStamp);
		ObscuredPrefs.Save ();
	}
}
