/*
 * Shows and sells speed, power, winch and fuel upgrades for the current car in a garage window.
 * GetCurProgress runs on enable and after every purchase attempt. It reads the selected upgrade
 * key from UI_Garage_controller.curUpg and shows the matching panel with its level out of 20, its
 * price, and the current and next values. BuyUpgrade pays in coins, while BuyUpgradeAds pays with
 * a rewarded ad whose completion runs UpgradeAds. Both paths store the new level in ObscuredPrefs
 * under the upgrade name plus car number, bump a shared upgrade task counter, and refresh
 * GarageController before redrawing.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class WinUpgradeController : MonoBehaviour
{
	public GameObject adsButton;
	public Text level;
	public Text price;
	public GameObject aboutSpeed;
	public GameObject aboutPower;
	public GameObject aboutWinch;
	public GameObject aboutFuel;

	public GameObject panelSpeed;
	public GameObject panelFuel;
	public GameObject panelPower;
	public GameObject panelWinch;

	public Text curSpeed;
	public Text upgSpeed;
	public Text curPower;
	public Text upgPower;
	public Text curFuel;
	public Text upgFuel;
	public Text curWinch;
	public Text upgWinch;
	public Image imgUpgrade;

	public Sprite speedSpr;
	public Sprite winchSpr;
	public Sprite fuelSpr;
	public Sprite powerSpr;

	public Text name;

	public GameObject btnBuy;

	/// <summary>
	/// Redraws the panel each time the window is shown, so it reflects purchases made since it was
	/// last open.
	/// </summary>
	void OnEnable ()
	{

		GetCurProgress ();
	}

	void GetCurProgress()
	{
		// Runs GetUpgrade on the current car's CarSettings first, so the levels and base values
		// read below are taken after that call.
		RCC_CarControllerV3.instance.gameObject.GetComponent<CarSettings> ().GetUpgrade ();

		// All four info groups and panels are hidden first, and the switch then enables only the
		// one for curUpg. An unknown key leaves them all hidden and the sprite, level, price and
		// buy button unchanged.
		aboutFuel.SetActive (false);
		aboutPower.SetActive (false);
		aboutSpeed.SetActive (false);
		aboutWinch.SetActive (false);
		panelFuel.SetActive (false);
		panelPower.SetActive (false);
		panelSpeed.SetActive (false);
		panelWinch.SetActive (false);
		Debug.Log (UI_Garage_controller.instance.curUpg);
		if (Localisation.instance) {
			name.text = Localisation.instance.GetText (UI_Garage_controller.instance.curUpg);
		}
		
		switch (UI_Garage_controller.instance.curUpg) {
		case "speed":
			imgUpgrade.sprite = speedSpr;
			level.text = Localisation.instance.GetText("level") +" "+GarageController.instance.speedLevel + "/20";
			// Price grows linearly with level as basePrice * (level + 1); with basePrice 100 and
			// speedLevel 3 it shows 400.
			price.text = string.Empty + (GarageController.instance.basePrice+GarageController.instance.speedLevel*GarageController.instance.basePrice);
			aboutSpeed.SetActive (true);
			panelSpeed.SetActive (true);
			curSpeed.text = RCC_CarControllerV3.instance.maxspeed + " km/h";
			// Next value is base * (1 + 0.05 * (level + 1)), truncated to int; e.g. baseSpeed 200
			// at CarSettings speedLevel 3 gives 200 + 200 * 0.2 = 240 km/h. Here the level comes
			// from CarSettings, while the level text and price use GarageController.
			upgSpeed.text = " "+(int)(CarSettings.instance.baseSpeed + CarSettings.instance.baseSpeed * (0.05f *(CarSettings.instance.speedLevel+1)))+" km/h";
			// Levels stop at 20: once the level passes 19 the buy button is hidden, and Update
			// hides the ad button along with it.
			if (GarageController.instance.speedLevel>19) {
				btnBuy.SetActive(false);
			}
			else
			{
				btnBuy.SetActive(true);
			}
			break;
		case "power":
			imgUpgrade.sprite = powerSpr;
			level.text = Localisation.instance.GetText("level") +" "+ GarageController.instance.powerLevel+ "/20";
			price.text = string.Empty + (GarageController.instance.basePrice+GarageController.instance.powerLevel*GarageController.instance.basePrice);
			aboutPower.SetActive (true);
			panelPower.SetActive (true);
			curPower.text = RCC_CarControllerV3.instance.engineTorque+" W";
			upgPower.text =" "+(int)(CarSettings.instance.basePower + CarSettings.instance.basePower * (0.05f *(CarSettings.instance.powerLevel+1)))+" W";
			if (GarageController.instance.powerLevel>19) {
				btnBuy.SetActive(false);
			}
			else
			{
				btnBuy.SetActive(true);
			}
			break;
		case "winch":
			imgUpgrade.sprite = winchSpr;
			level.text = Localisation.instance.GetText("level") +" "+ GarageController.instance.winchLevel + "/20";
			price.text = string.Empty + (GarageController.instance.basePrice+GarageController.instance.winchLevel*GarageController.instance.basePrice);
			aboutWinch.SetActive (true);
			panelWinch.SetActive (true);
			curWinch.text = Winch.instance.power+" H";
			upgWinch.text = " "+(int)(CarSettings.instance.baseWinch + CarSettings.instance.baseWinch * (0.05f *(CarSettings.instance.winchLevel+1)))+" H";
			if (GarageController.instance.winchLevel>19) {
				btnBuy.SetActive(false);
			}
			else
			{
				btnBuy.SetActive(true);
			}
			break;
		case "fuel":
			imgUpgrade.sprite = fuelSpr;
			level.text =Localisation.instance.GetText("level") +" "+  GarageController.instance.fuelLevel+ "/20";
			price.text = string.Empty + (GarageController.instance.basePrice+GarageController.instance.fuelLevel*GarageController.instance.basePrice);
			aboutFuel.SetActive (true);
			panelFuel.SetActive (true);
			// Unlike the other three upgrades, the current fuel value is recomputed from baseFuel
			// and fuelLevel with the same 5% step instead of being read from a live component.
			curFuel.text = " "+(int)(CarSettings.instance.baseFuel + CarSettings.instance.baseFuel * (0.05f * CarSettings.instance.fuelLevel))+" L";
			upgFuel.text =" "+(int)(CarSettings.instance.baseFuel + CarSettings.instance.baseFuel * (0.05f *(CarSettings.instance.fuelLevel+1)))+" L";
			if (GarageController.instance.fuelLevel>19) {
				btnBuy.SetActive(false);
			}
			else
			{
				btnBuy.SetActive(true);
			}
			break;
		}
	}

	public void BuyUpgradeAds()
	{
		AudioController.instance.Play ("click");
		// Removing the handler before adding it keeps at most one UpgradeAds subscription from
		// this class, so repeated taps do not grant several upgrades for one ad.
		AdsManager.instance.AdsFinished -= UpgradeAds;
		AdsManager.instance.AdsFinished += UpgradeAds;
		AdsManager.instance.RewardedAds ();
	}

	/// <summary>
	/// Handler for AdsFinished that grants one level of curUpg without charging coins.
	/// </summary>
	void UpgradeAds()
	{
		if (AdsManager.instance) {
			AdsManager.instance.showResult++;
		}
        // Unsubscribes at once so a later ad finishing elsewhere does not grant another upgrade.
        AdsManager.instance.AdsFinished -= UpgradeAds;
        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogEvent("upgradeAds", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
        }
        switch (UI_Garage_controller.instance.curUpg)
		{
		case "speed":
				// The stored level is the GarageController level plus one, under the key made of
				// the upgrade name and car number, e.g. "speed2" for car 2.
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("speed" + GarageController.instance.currentCar, GarageController.instance.speedLevel + 1);
                PlusUpgradeTask();
                break;
		case "power":
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("power" + GarageController.instance.currentCar, GarageController.instance.powerLevel + 1);
                PlusUpgradeTask();
                break;
		case "winch":
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("winch" + GarageController.instance.currentCar, GarageController.instance.winchLevel + 1);
                PlusUpgradeTask();
                break;
		case "fuel":
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("fuel" + GarageController.instance.currentCar, GarageController.instance.fuelLevel + 1);
                PlusUpgradeTask();
                break;
		}
		// Saves the new level, lets GarageController refresh its levels, then redraws this panel from them.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save ();
		GarageController.instance.GetUpgrade ();
		GetCurProgress ();
	}

	public void BuyUpgrade()
	{
		AudioController.instance.Play ("click");
		switch (UI_Garage_controller.instance.curUpg)
		{
		case "speed":
			// The charged amount uses the same formula as the price shown by GetCurProgress. When
			// Buy returns false nothing is stored and the shop opens on its coins window instead.
			if (UI_Garage_controller.instance.Buy (GarageController.instance.basePrice + GarageController.instance.speedLevel * GarageController.instance.basePrice)) {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("speed" + GarageController.instance.currentCar, GarageController.instance.speedLevel + 1);


                    if (GoogleAnalyticsV4.instance)
                    {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }
                    PlusUpgradeTask();
                   
                } else {
					UI_SingleShopController.instance.OpenMainWindow ();
					UI_SingleShopController.instance.OpenWindow ("coins");
				}
				break;
		case "power":
			if (UI_Garage_controller.instance.Buy (GarageController.instance.basePrice + GarageController.instance.powerLevel * GarageController.instance.basePrice)) {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("power" + GarageController.instance.currentCar, GarageController.instance.powerLevel + 1);


                    if (GoogleAnalyticsV4.instance)
                    {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }
                    PlusUpgradeTask();
                 } else {
					UI_SingleShopController.instance.OpenMainWindow ();
					UI_SingleShopController.instance.OpenWindow ("coins");
				}
				break;
		case "winch":
			if (UI_Garage_controller.instance.Buy (GarageController.instance.basePrice + GarageController.instance.winchLevel * GarageController.instance.basePrice)) {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("winch" + GarageController.instance.currentCar, GarageController.instance.winchLevel + 1);


                    if (GoogleAnalyticsV4.instance)
                    {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }
                    PlusUpgradeTask();

                } else {
					UI_SingleShopController.instance.OpenMainWindow ();
					UI_SingleShopController.instance.OpenWindow ("coins");
				}
				break;
		case "fuel":
			if (UI_Garage_controller.instance.Buy (GarageController.instance.basePrice + GarageController.instance.fuelLevel * GarageController.instance.basePrice)) {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("fuel" + GarageController.instance.currentCar, GarageController.instance.fuelLevel + 1);


                    if (GoogleAnalyticsV4.instance)
                    {
                        GoogleAnalyticsV4.instance.LogEvent("upgrade", UI_Garage_controller.instance.curUpg, "car " + GarageController.instance.currentCar, 1);
                    }
                    PlusUpgradeTask();
                   
                } else {
					UI_SingleShopController.instance.OpenMainWindow ();
					UI_SingleShopController.instance.OpenWindow ("coins");

				}
				break;
		}
		// Runs after every branch, including a refused purchase or an unknown key, so the panel is
		// redrawn after any tap.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save ();
		GarageController.instance.GetUpgrade ();
		GetCurProgress ();
	}

    /// <summary>
    /// Adds one to the "upgradeTaskprogress" counter, starting from 0 when the key is absent, and
    /// saves at once; each purchase path calls it once per granted level.
    /// </summary>
    private void PlusUpgradeTask()
    {
        int upgradeProgress = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("upgradeTaskprogress", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("upgradeTaskprogress", upgradeProgress + 1);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save ();
    }

	void Update()
	{
		// Polled every frame so the ad button shows only while a rewarded video is loaded and,
		// like btnBuy, below level 20.
		adsButton.SetActive (btnBuy.activeSelf && AdmobAdsController.instance.rewardBasedVideo.IsLoaded ());
	}
}
