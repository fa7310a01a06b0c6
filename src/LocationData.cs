/*
 * Static location assets and the saved progress for each location. LocationData holds the scene,
 * target time, weather, star car and quest settings, and formats the target time. LocationInfo
 * keeps the bought and finished flags, the best time and the cars used; from these it works out up
 * to four stars and builds the comma record that LocationsController writes and parses back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

[CreateAssetMenu(fileName = "New LocationData", menuName = "Location Data", order = 60)]
public class LocationData : ScriptableObject, IData
{
	public string Id;
	public Sprite icon_;
	public string displayName_;
	public string sceneName;
	public float time;
	public Vector2 posInMap;
	public string carForStar;
	public WeatherType weather;
	public int price;

	public QuestType quest_Type;
	public Sprite quest_Img;
	public string quest_Desc;
	public float quest_Koef = 1;
	public int quest_Exp;
	public int quest_Money;
	public int quest_ValMax;

	[Header("В секундах")]
	public int bestTime;
	public string bestTime_Reward_Car;

	public string displayName {
		get { return displayName_; }
		set { }
	}

	public Sprite icon {
		get { return icon_; }
		set { }
	}

	/// <summary>
	/// Builds "mm:ss" from the minutes and seconds parts of the TimeSpan, so hours are not shown;
	/// 75 seconds gives "01:15".
	/// </summary>
	public string timeInString()
	{
		string timeStr = string.Empty;

		System.TimeSpan t = System.TimeSpan.FromSeconds(time);

		timeStr = string.Empty;

		if (t.Minutes > 0)
		{
			if (t.Minutes < 10)
            {
				timeStr +="0";
            }
			timeStr += "" + t.Minutes;
		}
		else
		{
			timeStr += "00";
		}

		timeStr += ":";

		if (t.Seconds > 0)
		{
			if (t.Seconds < 10)
			{
				timeStr += "0";
			}
			timeStr += "" + t.Seconds;
		}
		else
		{
			timeStr += "00";
		}

		return timeStr;
	}
}

public class LocationInfo
{
	public LocationData locationData;
	public bool isBuyed;
	public bool isFinished;
	public List<string> cars;
	/// <summary>
	/// The 1000000 default sits above any normal target time, so no time star is given before a
	/// real time is recorded.
	/// </summary>
	public float time = 1000000;

	/// <summary>
	/// Each star needs the location finished: one for finishing, one for a best time under the
	/// target, one for five or more cars, and one for having used carForStar.
	/// </summary>
	public int stars
	{
		get
		{
			int count = 0;
			if (isFinished)
				count++;

			if (isFinished && time < locationData.time)
				count++;

			if (isFinished && cars.Count >= 5)
				count++;

			if (isFinished && cars.Contains(locationData.carForStar))
				count++;

			return count;
		}
	}

	public LocationInfo(LocationData locationData_, bool isBuyed_, bool isFinished_, float time_, List<string> cars_)
	{
		locationData = locationData_;
		isBuyed = isBuyed_;
		isFinished = isFinished_;
		time = time_;
		cars = cars_;
	}

	/// <summary>
	/// Gives "Id,isBuyed,isFinished,roundedTime,car1,car2…"; the flags come out as "True"/"False",
	/// which bool.Parse accepts on load, and empty car names are left out.
	/// </summary>
	public string GetInfoAsString ()
	{
		string str_ = string.Empty;
		if (locationData != null)
        {
			str_ += locationData.Id;
			str_ += "," + isBuyed;
			str_ += "," + isFinished;
			str_ += "," + Mathf.RoundToInt(time);
			for (int i = 0; i < cars.Count; i++)
			{
				if (cars[i] != string.Empty)
                {
					str_ += "," + cars[i];
				}
			}
		}

		return str_;
	}

	public string GetCarsAsString()
	{
		string str_ = string.Empty;
		for (int i = 0; i < cars.Count; i++)
		{
			if (i > 0)
				str_ += ",";
			str_ += cars[i];
		}
		return str_;
	}

	/// <summary>
	/// Same four checks as stars, in the same order, with each slot set to 1 or left at 0.
	/// </summary>
	public int[] starsArr {
		get
        {
			int[] starsArr_ = new int[4];
			if (isFinished)
				starsArr_[0]++;

			if (isFinished && time < locationData.time)
				starsArr_[1]++;

			if (isFinished && cars.Count >= 5)
				starsArr_[2]++;

			if (isFinished && cars.Contains(locationData.carForStar))
				starsArr_[3]++;

			string carStr_ = string.Empty;
			for (int i = 0; i < cars.Count; i++)
            {
				carStr_ += cars[i] + ",";
            }

			return starsArr_;
		}

	}

    /// <summary>
    /// Progress only goes forward: the flags are set but never cleared, and a time replaces the
    /// stored one only when it is lower, so the default -1 means no time was given.
    /// </summary>
    public void SetProgress(bool isBuyed_ = false, bool isFinished_ = false, float time_ = -1, string car_ = "")
	{
		if (isBuyed_)
		{
			isBuyed = isBuyed_;
		}

		if (isFinished_)
		{
			isFinished = isFinished_;
		}

		if (time_ > -1)
		{
			if (time > time_)
			{
				time = time_;
			}
		}

		// A car not there yet is added toward the five-car star; the empty name a purchase passes is
		// skipped.
		if (car_ != string.Empty && !cars.Contains(car_))
			cars.Add(car_);

		// Every change is written at once to ObscuredPrefs together with all the other progress.
		LocationsController.instance.SaveProgress ();

		string str_ = string.Empty;
		for (int i = 0; i < cars.Count; i++)
		{
			str_ += cars[i] + ",";
		}
	}
}
