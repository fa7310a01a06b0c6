/*
 * Drives the multiplayer garage menu: car choice, engine, speed and nitro upgrades, and the flag
 * and color shops. SpawnCar_MP and Click_Back load carData and carInfo for
 * PlayerInfo.currentCar_MP, and the other handlers read those two fields, so one of them must run
 * first. The flag and color windows keep the last clicked button in flagBtn or colorBtn, and the
 * buy, set and delete handlers act on it. Each upgrade, flag or color change ends with
 * PlayfabController.instance.SaveDataToPlayfab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIMP_MainMenu : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so flag buttons and other components can call back through
	/// UIMP_MainMenu.instance.
	/// </summary>
	public static UIMP_MainMenu instance;
	public Text txt_carName, txt_carName_CarMenu,
	txt_carCraft,
	txt_MenuName_Engine, txt_MenuName_Speed, txt_MenuName_Nitro,
	txt_upgrade_Name, txt_upgrade_Desc, txt_upgrade_Level, 
	txt_upgrade_Now, txt_upgrade_Next, txt_upgrade_Price;
	public GameObject go_Main, go_MainHead,
	go_MP, go_MP_mainMenu, go_MP_head, go_footer, 
	go_lockCar,
	go_MenuCar, go_Upgrade, 
	go_noMoney, 
	go_Crates,
	go_Drivers, go_Animations, go_Player, go_Avatar, go_Emojis,
	go_GameModes, go_GameModesSelectRoom;
	public Image progress_Engine, progress_Speed, progress_Nitro,
	img_Menu_Engine, img_Menu_Speed, img_Menu_Nitro,
	img_upgrade,
	img_Avatar;
	
	//Car Flag
	private UIMP_FlagBtn flagBtn;
	public GameObject flagBtnPrefab, go_FlagWindow;
	public Transform tr_FlagBtnParent;
	public GameObject btnBuyFlag_Gold;
	public Text txt_btnBuyFlag_Gold;
	public GameObject btnBuyFlag_Money;
	public Text txt_btnBuyFlag_Money;
	public GameObject btnBuyFlag_Set, btnBuyFlag_Del;
	/// <summary>
	/// Button objects built by SetupFlagWindow, kept so the next rebuild can destroy them.
	/// </summary>
	public List<GameObject> flags = new List<GameObject>();

	//Car Color
	private UIMP_ColorBtn colorBtn;
	public GameObject colorBtnPrefab, go_ColorWindow;
	public Transform tr_ColorBtnParent;
	public GameObject btnBuyColor_Gold;
	public Text txt_btnBuyColor_Gold;
	public GameObject btnBuyColor_Money;
	public Text txt_btnBuyColor_Money;
	public GameObject btnBuyColor_Set, btnBuyColor_Del;

	/// <summary>
	/// Color buttons built by SetupColorWindow, destroyed on each rebuild.
	/// </summary>
	public List<GameObject> colors = new List<GameObject>();

	//Car Upgrade
	public CarData carData;
	/// <summary>
	/// Progress record of the shown car. It is null until SpawnCar_MP or Click_Back runs, and Setup
	/// and the upgrade, flag and color handlers all dereference it.
	/// </summary>
	private CarInfo carInfo;
	public UpgradeData upgrade;
	/// <summary>
	/// Read in Click_Upgrade. Click_Upgrade_Buy and BuyUpgrade price from it, so it must belong to
	/// the upgrade in the upgrade field.
	/// </summary>
	private int upgradeLevel;

	public GameObject go_CrateReady;
	public UIMP_Driver driverController;
	
	void Awake()
	{
		instance = this;
	}
	

	/// <summary>
	/// Steps through the cars with wraparound. With 5 cars, index 4 plus one gives 5, which is
	/// above 4, so it becomes 0; index 0 minus one gives -1, so it becomes 4.
	/// </summary>
	public void Click_ChangeCar(bool isNext)
	{
		if(isNext) PlayerInfo.currentCar_MP++;
		else PlayerInfo.currentCar_MP--;
		if(PlayerInfo.currentCar_MP > AllData.Instance.Cars.Length - 1)
			PlayerInfo.currentCar_MP = 0;
		if(PlayerInfo.currentCar_MP < 0)
			PlayerInfo.currentCar_MP = AllData.Instance.Cars.Length - 1;
		SpawnCar_MP();
	}

	public void SpawnCar_MP()
	{
		carData = AllData.Instance.GetCar(PlayerInfo.currentCar_MP);
		carInfo = PlayerInfo.GetCarProgress(carData.displayName, true);
		// Only a car with enough crafts is saved to ObscuredPrefs as the chosen car and gets the
		// footer. A locked car still shows, but with the lock panel and a count such as "2/5" for
		// 2 of 5 crafts.
		if(carData.reqCraft <= carInfo.crafts)
		{
			ObscuredPrefs.SetInt("currenCar_MP", PlayerInfo.currentCar_MP);
			ObscuredPrefs.Save();
			go_footer.SetActive(true);
			go_lockCar.SetActive(false);
		}else
		{
			go_footer.SetActive(false);
			go_lockCar.SetActive(true);
			txt_carCraft.text = "" + carInfo.crafts + "/" + carData.reqCraft;
		}
		txt_carName.text = carData.displayName;
		txt_carName_CarMenu.text = carData.displayName;
		// The garage model swap and Setup run for locked cars too.
		GarageController.instance.ChangeCarMP(carData);
		Setup();
	}

	public void Click_Back()
	{
		// Only the first active panel in the order below is closed, so an earlier entry wins if
		// two are open. Player sub-panels return to go_Player, car sub-windows return to
		// go_MenuCar, and the MP main menu leaves for the single-player garage.
		if(GarageController.instance.mp_car)
			GarageController.instance.mp_car.SetupCar(string.Empty, true);
		// Reloads the car for the current index so Setup redraws from fresh data before the panel
		// switch.
		carData = AllData.Instance.GetCar(PlayerInfo.currentCar_MP);
		carInfo = PlayerInfo.GetCarProgress(carData.displayName, true);
		Setup();
		if(go_GameModes.activeSelf || go_GameModesSelectRoom.activeSelf)
		{
			go_GameModes.SetActive(false);
			go_GameModesSelectRoom.SetActive(false);
			go_MP_mainMenu.SetActive(true);
		}
		else if(go_Player.activeSelf)
		{
			driverController.SetDriver(false);
			go_Player.SetActive(false);
			go_MP_mainMenu.SetActive(true);
		}else if(go_Avatar.activeSelf)
		{
			driverController.SetDriver(true);
			go_Avatar.SetActive(false);
			go_Player.SetActive(true);
			driverController.SetDriver(true);
		}else if(go_Emojis.activeSelf)
		{
			driverController.SetDriver(true);
			go_Emojis.SetActive(false);
			go_Player.SetActive(true);
			driverController.SetDriver(true);
		}else if(go_Animations.activeSelf)
		{
			driverController.SetDriver(true);
			go_Animations.SetActive(false);
			go_Player.SetActive(true);
			driverController.SetDriver(true);
		}else if(go_Drivers.activeSelf)
		{
			driverController.SetDriver(true);
			go_Drivers.SetActive(false);
			go_Player.SetActive(true);
			driverController.SetDriver(true);
		}
		else if(go_Crates.activeSelf)
		{
			go_Crates.SetActive(false);
			go_MP_mainMenu.SetActive(true);
		}
		else if(go_FlagWindow.activeSelf)
		{
			go_FlagWindow.SetActive(false);
			go_MenuCar.SetActive(true);
		}
		else if(go_ColorWindow.activeSelf)
		{
			go_ColorWindow.SetActive(false);
			go_MenuCar.SetActive(true);
		}
		else if(go_Upgrade.activeSelf)
		{
			go_Upgrade.SetActive(false);
			go_MenuCar.SetActive(true);
		}
		else if(go_MenuCar.activeSelf)
		{
			go_MenuCar.SetActive(false);
			go_MP_mainMenu.SetActive(true);
			go_footer.SetActive(true);
			go_FlagWindow.SetActive(false);
		}else if(go_MP_mainMenu.activeSelf)
		{
			go_MP.SetActive(false);
			go_Main.SetActive(true);
			go_MainHead.SetActive(true);
			UI_Garage_controller.instance.SpawnCar_Single();
		}

	}

	public void Setup()
	{
		img_Menu_Engine.sprite = AllData.Instance.upgradeEngine.upgradeIcon;
		txt_MenuName_Engine.text = "" + AllData.Instance.upgradeEngine.upgradeName;
		// Casting to float before dividing keeps the ratio fractional. Engine level 3 with
		// maxLevel 10 gives fillAmount 0.3 instead of integer 0.
		progress_Engine.fillAmount = ((float)carInfo.engine/AllData.Instance.upgradeEngine.maxLevel);
		img_Menu_Speed.sprite = AllData.Instance.upgradeSpeed.upgradeIcon;
		txt_MenuName_Speed.text = "" + AllData.Instance.upgradeSpeed.upgradeName;
		progress_Speed.fillAmount = ((float)carInfo.speed/AllData.Instance.upgradeSpeed.maxLevel);
		img_Menu_Nitro.sprite = AllData.Instance.upgradeNitro.upgradeIcon;
		txt_MenuName_Nitro.text = "" + AllData.Instance.upgradeNitro.upgradeName;
		progress_Nitro.fillAmount = ((float)carInfo.nitro/AllData.Instance.upgradeNitro.maxLevel);
		UI_Garage_controller.instance.UpdateMPText();
		// The crate-ready marker follows PlayerInfo.CheckAvailableCrates on every refresh.
		go_CrateReady.SetActive(PlayerInfo.CheckAvailableCrates());
		SetupAvatar();
	}

	public void SetupAvatar()
	{
		img_Avatar.sprite = PlayerInfo.GetAvatarCurrent().avatarData.icon;
	}

	public void Click_Upgrade(string upgradeName)
	{
		GarageController.instance.mp_car.SetupCar(string.Empty, false);
		upgrade = AllData.Instance.GetUpgrade(upgradeName);
		upgradeLevel = carInfo.GetUpgrade(upgrade.upgradeName);
		// At max level the window stays closed and only a log line is written. The flag and color
		// windows close either way.
		if(upgradeLevel < upgrade.maxLevel)
		{
			SetupUpgradeWindow();
		}else
		{
			Debug.Log("достигнут максимальный уровень прокачки!");
		}
		go_FlagWindow.SetActive(false);
		go_ColorWindow.SetActive(false);

	}

	public void Click_Upgrade_AD()
	{
		// Removed first, so repeated clicks keep one subscription; RewardUpgrade removes it again.
		AdsManager.instance.AdsFinished -= RewardUpgrade;
		AdsManager.instance.AdsFinished += RewardUpgrade;
		AdsManager.instance.RewardedAds();
	}

	public void Click_Upgrade_Buy()
	{
		// With too little money it returns silently and leaves the window open.
		if(PlayerInfo.money < upgrade.GetPriceByLevel(upgradeLevel)) return;
		else BuyUpgrade();
	}

	private void SetupUpgradeWindow()
	{
		go_Upgrade.SetActive(true);
		txt_upgrade_Name.text = SmartLocalization.Localisation.instance.GetText(upgrade.upgradeName);
		txt_upgrade_Desc.text = SmartLocalization.Localisation.instance.GetText(upgrade.upgradeDesc);
		img_upgrade.sprite = upgrade.upgradeIcon;
		txt_upgrade_Level.text = "Level " + (upgradeLevel) + "/" + upgrade.maxLevel;
		// Values come from the car's data at upgradeLevel and at upgradeLevel + 1. At level 3 of
		// 10 the window shows "Level 3/10" with the values for levels 3 and 4.
		txt_upgrade_Now.text = "" + carData.GetValByUpgradeAndLevel(upgrade, upgradeLevel) + " "+upgrade.upgradeValName;
		txt_upgrade_Next.text = "" + carData.GetValByUpgradeAndLevel(upgrade, upgradeLevel + 1) + " "+upgrade.upgradeValName;
		txt_upgrade_Price.text = ""+upgrade.GetPriceByLevel(upgradeLevel);
	}

	/// <summary>
	/// Runs when the ad finishes and applies the upgrade held in upgrade at no price. Unsubscribing
	/// here means one ad grants one upgrade.
	/// </summary>
	private void RewardUpgrade()
	{
		AdsManager.instance.AdsFinished -= RewardUpgrade;
		go_Upgrade.SetActive(false);
		carInfo.SetUpgrade(upgrade.upgradeName);
		Setup();
		PlayfabController.instance.SaveDataToPlayfab();
	}

	/// <summary>
	/// The achievement hook is skipped when no AchievementSet exists.
	/// </summary>
	private void BuyUpgrade()
	{
		if(AchievementSet.instance != null)
			AchievementSet.instance.Mechanic();
		go_Upgrade.SetActive(false);
		// The price is read at upgradeLevel before SetUpgrade changes the car's level.
		PlayerInfo.SetCurrency(Currency.Money, false, upgrade.GetPriceByLevel(upgradeLevel));
		carInfo.SetUpgrade(upgrade.upgradeName);
		Setup();
		PlayfabController.instance.SaveDataToPlayfab();
	}

	/// <summary>
	/// All four action buttons start hidden until Click_Flag_Select picks a flag.
	/// </summary>
	public void Click_Flag_OpenWindow()
	{
		GarageController.instance.mp_car.SetupCar(string.Empty, false);
		go_ColorWindow.SetActive(false);
		go_FlagWindow.SetActive(true);
		go_MenuCar.SetActive(false);

		SetupFlagWindow();
		btnBuyFlag_Del.SetActive(false);
		btnBuyFlag_Set.SetActive(false);
		btnBuyFlag_Gold.SetActive(false);
		btnBuyFlag_Money.SetActive(false);
	}

	/// <summary>
	/// Previews the picked flag on the car whether or not it is owned. For an unowned, locked flag
	/// a buy button shows for each currency priced above zero, so a flag costing 0 gold and 500
	/// money offers only money.
	/// </summary>
	public void Click_Flag_Select(UIMP_FlagBtn flagBtn_)
	{
		flagBtn = flagBtn_;
		if(carInfo.flags_inventory.Contains(flagBtn.flagData))//если флаг в инвентаре
		{
			// Equivalent to flag_curr differing from the picked flag. Set is offered for an owned
			// flag that is not current, and Del is offered for the current one.
			btnBuyFlag_Set.SetActive(carInfo.flag_curr == null || (carInfo.flag_curr != null && carInfo.flag_curr != flagBtn.flagData));
			btnBuyFlag_Del.SetActive(carInfo.flag_curr != null && carInfo.flag_curr == flagBtn.flagData);
			btnBuyFlag_Gold.SetActive(false);
			btnBuyFlag_Money.SetActive(false);
		}
		else//если флага нет в инвентаре
		{
			btnBuyFlag_Set.SetActive(false);
			btnBuyFlag_Del.SetActive(false);
			if(flagBtn.go_Lock.activeSelf)
			{
				btnBuyFlag_Gold.SetActive(flagBtn.flagData.price_Gold > 0);
				txt_btnBuyFlag_Gold.text = "" + flagBtn.flagData.price_Gold;
				btnBuyFlag_Money.SetActive(flagBtn.flagData.price_Money > 0);
				txt_btnBuyFlag_Money.text = "" + flagBtn.flagData.price_Money;
			}else
			{
				btnBuyFlag_Gold.SetActive(false);
				btnBuyFlag_Money.SetActive(false);
			}
		}
		GarageController.instance.mp_car.SetupFlag(flagBtn.flagData);
		// Rebuilding refreshes every button's lock and selected markers.
		SetupFlagWindow();
	}

	/// <summary>
	/// Uses flagBtn from the last Click_Flag_Select. If the balance is below the price it returns
	/// and nothing is bought.
	/// </summary>
	public void Click_Flag_Buy(bool isGold)
	{
		if(isGold)
		{
			if(PlayerInfo.gold < flagBtn.flagData.price_Gold) return;
			BuyFlag(isGold);
		}else
		{
			if(PlayerInfo.money < flagBtn.flagData.price_Money) return;
			BuyFlag(isGold);
		}
	}

	public void Click_Flag_Set()
	{
		carInfo.AddFlag(flagBtn.flagData, true);
		GarageController.instance.mp_car.SetupFlag(flagBtn.flagData);
		btnBuyFlag_Set.SetActive(false);
		btnBuyFlag_Del.SetActive(true);
		SetupFlagWindow();
		PlayfabController.instance.SaveDataToPlayfab();
	}

	/// <summary>
	/// Clears the current flag and the car preview, then offers Set again for the same flag.
	/// </summary>
	public void Click_Flag_Del()
	{
		carInfo.DelFlag();
		GarageController.instance.mp_car.SetupFlag(null);
		btnBuyFlag_Set.SetActive(true);
		btnBuyFlag_Del.SetActive(false);
		PlayfabController.instance.SaveDataToPlayfab();
	}

	private void SetupFlagWindow()
	{
		// Old buttons are destroyed before the rebuild so they don't pile up. One button is made
		// for each entry in AllData.Instance.Flags.
		for(int i = 0; i < flags.Count; i++)
			Destroy(flags[i]);
		flags = new List<GameObject>();
		for(int i = 0; i < AllData.Instance.Flags.Length; i++)
		{
			GameObject item = Instantiate(flagBtnPrefab);
			flags.Add(item);
			// SetParent keeps the world transform by default, so scale and local position are
			// reset afterwards to sit in the parent's space.
			item.transform.SetParent(tr_FlagBtnParent);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			item.GetComponent<UIMP_FlagBtn>().Setup(carInfo, AllData.Instance.Flags[i]);
		}
	}

	/// <summary>
	/// Adds the flag with the same call as Click_Flag_Set. It then passes the chosen currency's
	/// price to PlayerInfo.SetCurrency and refreshes the currency display.
	/// </summary>
	private void BuyFlag(bool isGold)
	{
		carInfo.AddFlag(flagBtn.flagData, true);
		if(isGold) PlayerInfo.SetCurrency(Currency.Gold, false, flagBtn.flagData.price_Gold);
		else PlayerInfo.SetCurrency(Currency.Money, false, flagBtn.flagData.price_Money);

		UI_Garage_controller.instance.UpdateMPText();
		btnBuyFlag_Gold.SetActive(false);
		btnBuyFlag_Money.SetActive(false);
		btnBuyFlag_Del.SetActive(true);
		SetupFlagWindow();
		PlayfabController.instance.SaveDataToPlayfab();
		PlayfabController.instance.SaveDataToPlayfab();
	}

	public void Click_Color_OpenWindow()
	{
		GarageController.instance.mp_car.SetupCar(string.Empty, false);
		go_MenuCar.SetActive(false);
		go_FlagWindow.SetActive(false);
		go_ColorWindow.SetActive(true);
		SetupColorWindow();
		btnBuyColor_Del.SetActive(false);
		btnBuyColor_Set.SetActive(false);
		btnBuyColor_Gold.SetActive(false);
		btnBuyColor_Money.SetActive(false);
	}

	/// <summary>
	/// Unlike the flag handler, this hides all four buttons first, so an unowned color whose button
	/// is not locked gets no buttons. Otherwise the Set, Del and per-currency buy rules match the
	/// flag rules.
	/// </summary>
	public void Click_Color_Select(UIMP_ColorBtn colorBtn_)
	{
		colorBtn = colorBtn_;
		btnBuyColor_Gold.SetActive(false);
		btnBuyColor_Money.SetActive(false);
		btnBuyColor_Set.SetActive(false);
		btnBuyColor_Del.SetActive(false);
		if(carInfo.colors_inventory.Contains(colorBtn.colorData))//если есть нужный цвет тачки
		{
			btnBuyColor_Set.SetActive(carInfo.color_curr == null || (carInfo.color_curr != null && carInfo.color_curr != colorBtn.colorData));
			btnBuyColor_Del.SetActive(carInfo.color_curr != null && carInfo.color_curr == colorBtn.colorData);
		}
		else if(colorBtn.go_Lock.activeSelf)
		{
			btnBuyColor_Gold.SetActive(colorBtn.colorData.price_Gold > 0);
			txt_btnBuyColor_Gold.text = "" + colorBtn.colorData.price_Gold;
			btnBuyColor_Money.SetActive(colorBtn.colorData.price_Money > 0);
			txt_btnBuyColor_Money.text = "" + colorBtn.colorData.price_Money;
		}
		GarageController.instance.mp_car.SetupColor(colorBtn.colorData);
		SetupColorWindow();
	}

	/// <summary>
	/// Same balance check as Click_Flag_Buy, applied to the color from the last Click_Color_Select.
	/// </summary>
	public void Click_Color_Buy(bool isGold)
	{
		if(isGold)
		{
			if(PlayerInfo.gold < colorBtn.colorData.price_Gold) return;
			BuyColor(isGold);
		}else
		{
			if(PlayerInfo.money < colorBtn.colorData.price_Money) return;
			BuyColor(isGold);
		}
	}

	public void Click_Color_Set()
	{
		carInfo.AddColor(colorBtn.colorData, true);
		GarageController.instance.mp_car.SetupColor(colorBtn.colorData);
		btnBuyColor_Set.SetActive(false);
		btnBuyColor_Del.SetActive(true);
		SetupColorWindow();
		PlayfabController.instance.SaveDataToPlayfab();
	}

	/// <summary>
	/// Clears the current color and the preview, then offers Set again for the same color.
	/// </summary>
	public void Click_Color_Del()
	{
		carInfo.DelColor();
		GarageController.instance.mp_car.SetupColor(null);
		btnBuyColor_Set.SetActive(true);
		btnBuyColor_Del.SetActive(false);
		PlayfabController.instance.SaveDataToPlayfab();
	}

	private void SetupColorWindow()
	{
		for(int i = 0; i < colors.Count; i++)
			Destroy(colors[i]);
		colors = new List<GameObject>();
		for(int i = 0; i < AllData.Instance.Colors.Length; i++)
		{
			GameObject item = Instantiate(colorBtnPrefab);
			colors.Add(item);
			item.transform.SetParent(tr_ColorBtnParent);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			item.GetComponent<UIMP_ColorBtn>().Setup(carInfo, AllData.Instance.Colors[i]);
		}
	}

	/// <summary>
	/// Mirrors BuyFlag for the selected color and then shows Del.
	/// </summary>
	private void BuyColor(bool isGold)
	{
		carInfo.AddColor(colorBtn.colorData, true);
		if(isGold) PlayerInfo.SetCurrency(Currency.Gold, false, colorBtn.colorData.price_Gold);
		else PlayerInfo.SetCurrency(Currency.Money, false, colorBtn.colorData.price_Money);

		UI_Garage_controller.instance.UpdateMPText();
		btnBuyColor_Gold.SetActive(false);
		btnBuyColor_Money.SetActive(false);
		btnBuyColor_Del.SetActive(true);
		SetupColorWindow();
		PlayfabController.instance.SaveDataToPlayfab();
	}
}
