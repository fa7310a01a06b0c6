/*
 * Persistent singleton that loads, holds and saves progress for all areas and locations. LoadData
 * builds AreaInfo and LocationInfo lists from cloud strings, ObscuredPrefs or defaults, and then
 * fills in any asset that has no entry. SaveProgress writes both lists back as space-separated
 * comma records. LoadLocationLevel stores the chosen location and car before loading its scene;
 * OnSceneLoaded then sets that location's weather, and LocationChecker reports the finish into it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

public class LocationsController : MonoBehaviour 
{
	public static LocationsController instance;

	public LocationChecker locationChecker;
	public AreaData[] areasData;
	public List<LocationInfo> locationsProgress;
	public List<AreaInfo> areasProgress;
	public AreaInfo areaCurr;
	public LocationInfo locationCurr;
	public string carCurr = string.Empty;

	void Awake()
	{
		// A duplicate is destroyed before it subscribes to sceneLoaded, so only the kept instance
		// handles scene loads.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(this);
		
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// The handler stays subscribed, so it returns if this object has been destroyed.
		if (!this || !gameObject) return;

		// Weather is set only for level scenes, and only while a current location is set.
		if (scene.name != "main" && scene.name != "Loading")
        {
			if (locationCurr != null)
            {
				if (WeatherManager.instance)
                {
                    WeatherManager.instance.SetWeatherLate(locationCurr.locationData.weather);
                }
			}
        }
	}

	void Start()
	{

	}

	void Update()
	{
	}

	/// <summary>
	/// LoadData needs to run before anything reads areasProgress or locationsProgress.
	/// </summary>
	public void LoadData (string str_AreasProgress = "", string str_LocationsProgress = "")
	{
		Debug.Log ("str_AreasProgress: "+ str_AreasProgress);
		Debug.Log("str_LocationsProgress: " + str_LocationsProgress);

		//СОЗДАЕМ АРЕАЛЫ
		areasProgress = new List<AreaInfo> ();

		string dataSample = string.Empty;
		// Default area record, for example "A,false B,false", with one entry for each asset.
		for (int i = 0; i < areasData.Length; i++)
		{
			if (i > 0)
				dataSample += " ";
			dataSample += areasData [i].Id + ",false";
		}

		if (str_AreasProgress == string.Empty)
		{
			str_AreasProgress = ObscuredPrefs.GetString ("Areas", dataSample);

			if (str_AreasProgress == string.Empty || (str_AreasProgress != null && str_AreasProgress.Length < 2))
				str_AreasProgress = dataSample;
		}


		char[] separator = { ' ' };
		string[] areaInfoArr = str_AreasProgress.Split (separator);

		// Local and cloud entries are matched by position, not by Id; when the local list is
		// longer, it replaces the cloud list entirely.
		string[] localProgress = ObscuredPrefs.GetString("Areas", dataSample).Split(separator);
		if (localProgress.Length > areaInfoArr.Length)
		{
			areaInfoArr = localProgress;
			Debug.Log("Используем локальный прогресс по областям, т.к. он больше, чем прогресс в облаке");
		}

		for (int i = 0; i < areaInfoArr.Length; i++)
		{
			string areaInfo = areaInfoArr[i];
			char[] separator2 = { ',' };
			string[] areaParts = areaInfo.Split(separator2);
			AreaData areaData = GetAreaData(areaParts[0]);

			if (i < localProgress.Length)
            {
				string[] localAreaProgress = localProgress[i].Split(separator2);
				if (areaData != null)
				{
					// A bought flag stored locally wins; otherwise the flag from the chosen list
					// is used.
					if (bool.Parse(localAreaProgress[1]))
                    {
						areasProgress.Add(new AreaInfo(areaData, true));
					}
					else
                    {
						areasProgress.Add(new AreaInfo(areaData, bool.Parse(areaParts[1])));
					}
				}
            }
			else if (areaData != null)
            {
				// An unknown Id is skipped here too, so every entry has its areaData.
				areasProgress.Add(new AreaInfo(areaData, bool.Parse(areaParts[1])));
			}
		}
		

		// Areas with no saved entry, such as newly added assets, start out not bought.
		for (int i = 0; i < areasData.Length; i++)
		{
			if (!IsHasProgressArea (areasData [i].Id))
			{
				areasProgress.Add (new AreaInfo (areasData [i], false));
			}
		}


		Debug.Log("str_AreasProgress2: " + str_AreasProgress);
		Debug.Log("str_LocationsProgress2: " + str_LocationsProgress);


		//СОЗДАЕМ ЛОКАЦИИ
		locationsProgress = new List<LocationInfo> ();

		if (str_LocationsProgress == string.Empty)
		{
			if (!ObscuredPrefs.HasKey("Locations"))
            {
				// Default location record, for example "L1,false,false,1000000", with no cars.
				string dataSample2 = string.Empty;
				for (int i = 0; i < areasData.Length; i++)
				{
					if (i > 0)
						dataSample2 += " ";

					for (int j = 0; j < areasData[i].locations.Length; j++)
					{
						if (j > 0)
							dataSample2 += " ";

						dataSample2 += areasData[i].locations[j].Id + ",false,false,1000000";
					}
				}

				str_LocationsProgress = ObscuredPrefs.GetString("Locations", dataSample2);

				if (str_LocationsProgress == string.Empty || (str_LocationsProgress != null && str_LocationsProgress.Length < 2))
					str_LocationsProgress = dataSample2;
			}
            else
            {
				str_LocationsProgress = ObscuredPrefs.GetString("Locations");
			}
		}
		else
		{
			
		}

		char[] separator2_ = { ' ' };
		string[] locationInfoArr = str_LocationsProgress.Split (separator2_);
		for (int i = 0; i < locationInfoArr.Length; i++) 
		{
			string locationInfo = locationInfoArr [i];
			char[] separator2 = { ',' };
			string[] locationParts = locationInfo.Split (separator2);

			List<string> carNames = new List<string>();

			List<string> fields = new List<string>();

			for (int j = 0; j < locationParts.Length; j++)
            {
				fields.Add(locationParts[j]);
            }

			bool isConverted = false;

			// A record whose third part is not a bool has only one flag; that flag is copied to
			// index 1, so "L1,true,50" becomes "L1,true,true,50". This step needs at least three
			// parts.
			if (!bool.TryParse(locationParts[2], out isConverted))
            {
                if (bool.Parse(locationParts[1]))
                {
					fields.Insert(1, "true");

				}
                else
                {
					fields.Insert(1, "false");
				}


			}

			// Every field from index 4 onward is a car name.
			if (fields.Count > 4)
            {
				for (int s = 4; s < fields.Count; s++)
                {
					carNames.Add(fields[s]);
				}
			}

			LocationData locationData = GetLocationData (fields [0]);

			// Records with fewer than four fields and Ids with no asset are dropped, and the asset
			// list fills in for them below.
			if (fields.Count >= 4)
            {
				if (locationData != null)
				{
					locationsProgress.Add(new LocationInfo(locationData, bool.Parse(fields[1]), bool.Parse(fields[2]), float.Parse(fields[3]), carNames));
				}
			}
		}

		for (int i = 0; i < areasData.Length; i++)
		{
			for (int j = 0; j < areasData [i].locations.Length; j++)
			{
				if (!IsHasProgressLocation (areasData [i].locations [j].Id))
				{
					LocationData locationData = GetLocationData (areasData [i].locations [j].Id);

					if (locationData != null)
					{
						locationsProgress.Add (new LocationInfo (locationData, false, false, 1000000, new List<string> ()));
					}
				}
			}
			
		}

		// Saving at once stores the merged and defaulted data back into ObscuredPrefs.
		SaveProgress ();
	}

	public void SaveProgress ()
	{
		ObscuredPrefs.SetString("Areas", GetAreasProgressAsString());
		ObscuredPrefs.SetString("Locations", GetLocationsProgressAsString());
		ObscuredPrefs.Save();
	}

	public AreaData GetAreaData (string Id)
	{
		for (int i = 0; i < areasData.Length; i++)
		{
			if (areasData [i].Id == Id)
				return areasData [i];
		}
		return null;
	}

	public LocationData GetLocationData (string Id)
	{
		for (int i = 0; i < areasData.Length; i++) 
		{
			for (int j = 0; j < areasData[i].locations.Length; j++)
			{
				if (areasData[i].locations[j].Id == Id)
					return areasData[i].locations[j];
			}
		}
		// Logs an error for an unknown Id; callers in LoadData skip the null this returns.
		Debug.LogError("GetLocationData is null: " + Id);
		return null;
	}

	bool IsHasProgressArea (string Id)
	{
		for (int i = 0; i < areasProgress.Count; i++) 
		{
			// Reads areaData without a null check; LoadData adds only entries that have an asset.
			if (areasProgress[i].areaData.Id == Id)
				return true;
		}
		return false;
	}

	bool IsHasProgressLocation (string Id)
	{
		for (int i = 0; i < locationsProgress.Count; i++) 
		{
			if (locationsProgress[i].locationData)
            {
				if (locationsProgress[i].locationData.Id == Id)
					return true;
			}
		}
		return false;
	}

	public string GetAreasProgressAsString ()
	{
		string str_ = string.Empty;
		if (areasProgress == null)
        {
			Debug.LogError($"НЕ МОЖЕМ ВЫПОЛНИТЬ GetAreasProgressAsString, Т.К. areasProgress == null");
        }
		// Entries are joined with single spaces, the format LoadData splits on.
		for (int i = 0; i < areasProgress.Count; i++)
		{
			if (areasProgress[i] != null)
            {
				if (i > 0)
					str_ += " ";
				str_ += "" + areasProgress[i].GetInfoAsString();
			}
		}
		return str_;
	}

	public string GetLocationsProgressAsString ()
	{
		string str_ = string.Empty;
		for (int i = 0; i < locationsProgress.Count; i++)
		{
			if (locationsProgress[i] != null)
            {
				if (i > 0)
					str_ += " ";
				str_ += "" + locationsProgress[i].GetInfoAsString();
			}
		}
		return str_;
	}

	public AreaInfo GetAreaProgress (string Id)
	{
		for (int i = 0; i < areasProgress.Count; i++) 
		{
			if (areasProgress[i].areaData.Id == Id)
				return areasProgress[i];
		}
		return null;
	}

	public LocationInfo GetLocationProgress (string Id)
	{
		for (int i = 0; i < locationsProgress.Count; i++) 
		{
			if (locationsProgress[i] != null && locationsProgress[i].locationData != null && locationsProgress[i].locationData.Id == Id)
				return locationsProgress[i];
		}
		return null;
	}

	/// <summary>
	/// Counts the finished locations in a row from the start of the area and stops at the first
	/// unfinished one; a finished location after a gap does not count.
	/// </summary>
	public int GetNumLocationsAvailableInArea(string areaID)
    {
		int count = 0;

		for (int i = 0; i < areasData.Length; i++)
        {
			if (areasData[i].Id == areaID)
            {
				for (int j = 0; j < areasData[i].locations.Length; j++)
                {
					if (GetLocationProgress(areasData[i].locations[j].Id).isFinished)
                    {
						count++;
                    }
                    else
                    {
						break;
					}
                }
            }
        }

		return count;
    }

	public void SetAreaProgress (string Id, bool isBuyed)
	{
		// The Id needs saved progress, or the lookup returns null and the call throws.
		GetAreaProgress (Id).SetProgress(isBuyed);
	}

	public void SetLocationProgress (string Id, bool isBuyed = false, bool isFinished = false, float time = -1, string car = "")
	{
		GetLocationProgress (Id).SetProgress (isBuyed, isFinished, time, car);
	}

	public void LoadLocationLevel (LocationInfo locationInfo)
	{
		locationCurr = locationInfo;
		// The car name is taken before the scene changes, and LocationChecker.FinishGame reads it
		// later.
		carCurr = CarsList.instance.cars [GarageController.instance.currentCar].name;

		if (UI_Garage_controller.instance)
		{
			UI_Garage_controller.instance.winLoadDailyMode.SetActive (true);
		}

		SceneManager.LoadScene (locationInfo.locationData.sceneName);
	}

	/// <summary>
	/// With locationCurr cleared, later scene loads skip the weather step.
	/// </summary>
	public void ResetCurrInfo()
    {
		locationCurr = null;
		carCurr = "";
    }
}
