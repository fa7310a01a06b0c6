/*
 * Static area assets and the buy state of each area. AreaData holds an area's price and its
 * ordered locations, and decides which one follows the current location. AreaInfo pairs an area
 * with its bought flag, charges coins from ObscuredPrefs on purchase, saves through
 * LocationsController, and turns the stars of its locations into a percentage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

[CreateAssetMenu(fileName = "New AreaData", menuName = "Area Data", order = 61)]
public class AreaData : ScriptableObject, IData
{
	public string Id;
	public Sprite icon_; 
	public string displayName_;
	public int price_Money;
	public float price_Real;
	public LocationData[] locations;

	public string displayName {
		get { return displayName_; }
		set { }
	}

	public Sprite icon {
		get { return icon_; }
		set { }
	}

	public LocationData GetNextLocation(AreaData areaData, LocationData locationCurr)
    {
		// The limit is the number of finished locations in a row from the area's start, so only
		// locations just past that run are open.
		int limitLocationInArea = LocationsController.instance.GetNumLocationsAvailableInArea(areaData.Id);
		for (int i = 0; i < locations.Length; i++)
		{
			if (locations[i].Id == locationCurr.Id)
            {
				if (i+1 < locations.Length)
                {
					// Example: A, B, C with only A finished gives a limit of 1; from A (i = 0) B
					// is returned, and from B (i = 1) C is returned only if C was bought;
					// otherwise the result is null.
					if (i + 1 <= limitLocationInArea || LocationsController.instance.GetLocationProgress(locations[i + 1].Id).isBuyed)
					{
						return locations[i + 1];
					}
                }
			}
		}

		return null;
    }
}

public class AreaInfo
{
	public AreaData areaData;
	public bool isBuyed;

	public AreaInfo(AreaData areaData_, bool isBuyed_)
	{
		areaData = areaData_;
		isBuyed = isBuyed_;
	}

	public string GetInfoAsString ()
	{
		string str_ = string.Empty;
		if (areaData != null)
        {
			str_ += areaData.Id;
			str_ += "," + isBuyed;
		}
		return str_;
	}


	public void Buy()
	{
		int moneyCoin = (int)ObscuredPrefs.GetInt("money", 0);

		// Too few coins opens the coin shop and leaves the balance and the bought flag unchanged.
		if (moneyCoin < areaData.price_Money)
        {
			//Не хватает денег, выводим окно покупки коинов
			UI_SingleShopController.instance.OpenMainWindow();
			UI_SingleShopController.instance.OpenWindow("coins");
			Debug.Log("Мало денег!");
			return;
        }

		moneyCoin -= areaData.price_Money;
		ObscuredPrefs.SetInt("money", moneyCoin);

		if (UI_Garage_controller.instance)
		{
			UI_Garage_controller.instance.money = (int)ObscuredPrefs.GetInt("money", moneyCoin);
			UI_Garage_controller.instance.moneyText.text = "" + moneyCoin;
		}

		Debug.Log("Купили область!");

		// SetProgress saves to ObscuredPrefs through SaveProgress before the cloud save that
		// follows.
		SetProgress(true);
		PlayfabController.instance.SaveDataToPlayfab();
	}

	public void SetProgress(bool isBuyed_)
	{
		isBuyed = isBuyed_;
		LocationsController.instance.SaveProgress ();
		if (UI_Locations.instance)
        {
			UI_Locations.instance.Setup();
		}

		Debug.Log("Установили прогресс для области " + areaData.displayName + ": " + isBuyed);
	}

	public int GetProgressInPercent ()
	{
		float progress = 0;
		// Each location can give four stars, so 3 locations with 6 stars in all give 6 / 12 * 100
		// = 50.
		float maxProgress = (float)areaData.locations.Length * 4;
		for (int i = 0; i < areaData.locations.Length; i++)
		{
			LocationInfo locationInfo = LocationsController.instance.GetLocationProgress (areaData.locations [i].Id);
			progress += locationInfo.stars;
		}
		return Mathf.RoundToInt (progress / maxProgress * 100);
	}

}
