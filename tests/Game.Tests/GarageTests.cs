/*
 * Drives the single-player garage through the host. StartWith writes and saves int prefs before
 * starting, so the first garage build reads them. Call prefixes "call" and fails on any "error:"
 * output, and GarageShopTests reuses both helpers. Tests read UI_Garage_controller's singleton
 * texts and toggles after each tap. Per-car prefs end in the car's index, as in speed0, speed1 or
 * color0. ChangeCar takes a relative step, and ChangeCar 0 redraws the current car.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The single-player garage: browsing and unlocking cars, upgrades, paint, wheel size, the new-car window,
/// social bonuses, sign-out/in and the orbit camera, driven through the host's menu as a player's taps would.</summary>
public class GarageTests : GameTest
{
	static UI_Garage_controller Ui { get { return UI_Garage_controller.instance; } }

	/// <summary>Saves the given int prefs to the data folder, then starts the game on it.</summary>
	void StartWith(params (string key, int value)[] prefs) { StartWith(dataPath, prefs); }

	/// <summary>
	/// Static and internal so other test classes can seed prefs against their own data path. The
	/// Save comes before Game.Start so the values are on disk when the game loads.
	/// </summary>
	internal static void StartWith(string dataPath, (string key, int value)[] prefs)
	{
		foreach (var p in prefs)
			ObscuredPrefs.SetInt(p.key, p.value);
		ObscuredPrefs.Save();
		Game.Start(dataPath);
	}

	internal static void Call(string line)
	{
		string output = Game.Command("call " + line);
		Assert.DoesNotContain("error:", output);
	}

	/// <summary>
	/// Looked up on every access, so it always reads the component under the current winUpgrade
	/// object.
	/// </summary>
	static WinUpgradeController Upgrade { get { return Ui.winUpgrade.GetComponent<WinUpgradeController>(); } }

	static bool CoinShopOpen()
	{
		return UI_SingleShopController.instance.mainWindow.gameObject.activeSelf;
	}

	[Fact]
	public void GarageOpensOnTheSavedCarWithItsUpgrades()
	{
		// exp 5000 makes car 1 usable, currenCar 1 selects it, and speed1 is car 1's speed level.
		// Prices seen across tests fit 1000 × (level + 1): 1000 at 0, 2000 at 1, 4000 at 3.
		StartWith(("exp", 5000), ("currenCar", 1), ("speed1", 3));

		Assert.Equal("Truck(Clone)", RCC_CarControllerV3.instance.name);
		Assert.Equal("Truck", Ui.carName.text);
		Assert.Equal("Level 3/20", Ui.speedLevel.text);
		Assert.Equal("4000", Ui.speedPrice.text);
		// Truck's orbit distance. The orbit test later expects sqrt(8² + 3²) for the same car.
		Assert.Equal(8f, Object.FindObjectOfType<camMainMenu>().distance);
	}

	[Fact]
	public void HeaderShowsRecordsAndAsksForARatingOnlyOnTheFourthVisit()
	{
		// openMenu 3 makes this start the fourth visit, so the rating window shows. Reloading the
		// menu is a fifth visit, and it stays hidden.
		StartWith(("record", 250), ("sumDist", 1200), ("openMenu", 3));

		Assert.Equal("250 m.", Ui.recordText.text);
		Assert.Equal("1200 m.", Ui.sumDistance.text);
		Assert.True(Ui.winRate.activeSelf);

		SceneManager.LoadScene("menu");
		Game.Wait(1f);
		Assert.False(Ui.winRate.activeSelf);
	}

	[Fact]
	public void BrowsingWrapsAndKeepsTheLastAffordableCar()
	{
		StartWith(("exp", 5000));

		Call("GarageController GarageController.ChangeCar 1");
		Assert.Equal("Truck", Ui.carName.text);
		Assert.True(Ui.btnPlay.activeSelf);
		Assert.Equal(1, ObscuredPrefs.GetInt("currenCar", 0));

		// Tractor is locked, so Play and the upgrade panel hide and currenCar stays 1, the last
		// car the player can drive.
		Call("GarageController GarageController.ChangeCar 1");
		Assert.Equal("Tractor", Ui.carName.text);
		Assert.True(Ui.lockCar.activeSelf);
		Assert.False(Ui.btnPlay.activeSelf);
		Assert.False(Ui.panelUpg.activeSelf);
		Assert.Equal(1, ObscuredPrefs.GetInt("currenCar", 0));

		// Stepping forward from Tractor reaches Jeep, and stepping back returns to Tractor.
		Call("GarageController GarageController.ChangeCar 1");
		Assert.Equal("Jeep(Clone)", RCC_CarControllerV3.instance.name);
		Call("GarageController GarageController.ChangeCar -1");
		Assert.Equal("Tractor(Clone)", RCC_CarControllerV3.instance.name);
		// Exactly one CarSettings after several swaps: each shown car replaces the previous one
		// rather than stacking up.
		Assert.Single(Object.FindObjectsOfType<CarSettings>());
	}

	[Fact]
	public void PaidTypePackUnlocksALockedCar()
	{
		Game.Start(dataPath);
		Call("GarageController GarageController.ChangeCar 1");
		Assert.True(Ui.lockCar.activeSelf);

		UnityPurchasing.TestPaysNextPurchase = true;
		// The paid type pack unlocks car 1, which was locked a moment ago. ChangeCar 0 redraws it
		// to show the change.
		Call("SingleShop UI_SingleShopController.buyCars 1");
		Call("GarageController GarageController.ChangeCar 0");

		Assert.False(Ui.lockCar.activeSelf);
		Assert.True(Ui.btnPlay.activeSelf);
	}

	[Fact]
	public void UpgradeBoughtWithMoneyRaisesLevelPriceAndStat()
	{
		StartWith(("money", 3000));
		Call("Garage UI_Garage_controller.OpenWinUpgrade speed");
		Assert.Equal("1000", Upgrade.price.text);

		// Car 0's speed costs 1000 at level 0. The purchase leaves 2000 money, raises the level to
		// 1 and the price to 2000, counts one step of the upgrade task, and sets maxspeed to 126.
		// The coin shop stays closed.
		Call("winUpgrade WinUpgradeController.BuyUpgrade");

		Assert.Equal(1, ObscuredPrefs.GetInt("speed0", 0));
		Assert.Equal(2000, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal(1, ObscuredPrefs.GetInt("upgradeTaskprogress", 0));
		Assert.Equal("Level 1/20", Upgrade.level.text);
		Assert.Equal("2000", Upgrade.price.text);
		Assert.Equal("Level 1/20", Ui.speedLevel.text);
		Assert.Equal(126f, RCC_CarControllerV3.instance.maxspeed);
		Assert.False(CoinShopOpen());
	}

	[Fact]
	public void UpgradeWithoutEnoughMoneyBuysNothingAndOpensTheCoinShop()
	{
		StartWith(("money", 1500), ("power0", 1));
		Call("Garage UI_Garage_controller.OpenWinUpgrade power");

		// 1500 does not cover power at level 1, so level and money stay as they were and the coin
		// shop opens instead.
		Call("winUpgrade WinUpgradeController.BuyUpgrade");

		Assert.Equal(1, ObscuredPrefs.GetInt("power0", 0));
		Assert.Equal(1500, ObscuredPrefs.GetInt("money", 0));
		Assert.True(CoinShopOpen());
	}

	[Fact]
	public void LastUpgradeLevelShowsMaxAndHidesTheBuyButton()
	{
		StartWith(("money", 20000), ("fuel0", 19));
		Call("Garage UI_Garage_controller.OpenWinUpgrade fuel");

		// Level 19 plus one purchase reaches 20. The header shows MAX, the price hides with its
		// parent, and the buy button hides.
		Call("winUpgrade WinUpgradeController.BuyUpgrade");

		Assert.Equal(20, ObscuredPrefs.GetInt("fuel0", 0));
		Assert.Equal("MAX", Ui.fuelLevel.text);
		Assert.False(Ui.fuelPrice.transform.parent.gameObject.activeSelf);
		Assert.False(Upgrade.btnBuy.activeSelf);
	}

	[Fact]
	public void PaintCostsMoneyOrOpensTheCoinShop()
	{
		StartWith(("money", 2500));
		Call("Garage UI_Garage_controller.OpenWinUpgrade color");
		Assert.True(Ui.winColor.activeSelf);
		Assert.False(Ui.winCars.activeSelf);

		// Paint costs 2000: 2500 leaves 500. With no swatch chosen, the car's base colour is saved
		// under color0.
		Call("GarageController GarageController.BuyColor");
		Assert.Equal(500, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal(1, ObscuredPrefs.GetInt("colorTaskprogress", 0));
		Assert.Equal((Color32)CarSettings.instance.baseColor, ObscuredPrefs.GetColor("color0", new Color32()));

		// A second paint purchase cannot be paid. Money and colorTaskprogress stay, and the coin
		// shop opens.
		Call("GarageController GarageController.BuyColor");
		Assert.Equal(500, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal(1, ObscuredPrefs.GetInt("colorTaskprogress", 0));
		Assert.True(CoinShopOpen());
	}

	[Fact]
	public void WheelSizeIsPreviewedThenBoughtOrPutBack()
	{
		StartWith(("money", 2000));
		RCC_WheelCollider wheel = RCC_CarControllerV3.instance.FrontLeftWheelCollider;
		Call("UI_Size GameObject.SetActive true");
		// "set" is sent with no error check. Slider 120 previews a price of 1600 and a wheel
		// radius of 0.48 before anything is bought.
		Game.Command("set slider_Size Slider.value 120");
		Call("UI_Size UI_Size.UpdateSliders");
		Assert.Equal("1600", Object.FindObjectOfType<UI_Size>().txt_PriceSize.text);
		Assert.Equal(0.48f, wheel.wheelCollider.radius, 3);

		Call("UI_Size UI_Size.Click_Size");
		Assert.Equal(120f, ObscuredPrefs.GetFloat("Size0", 0f));
		// 2000 - 1600 = 400 left after buying size 120.
		Assert.Equal("400", Ui.moneyText.text);

		// 140 costs more than the 400 left, so the coin shop opens. Closing the window puts back
		// the saved 120 and its radius.
		Game.Command("set slider_Size Slider.value 140");
		Call("UI_Size UI_Size.UpdateSliders");
		Call("UI_Size UI_Size.Click_Size");
		Assert.True(CoinShopOpen());
		Call("UI_Size GameObject.SetActive false");
		Assert.Equal(120f, ObscuredPrefs.GetFloat("Size0", 0f));
		Assert.Equal(0.48f, wheel.wheelCollider.radius, 3);
	}

	[Fact]
	public void CarUnlockedSinceLastVisitOpensTheNewCarWindow()
	{
		Game.Start(dataPath);
		Assert.False(Ui.win_NewCar.activeSelf);

		// exp is raised while in the menu. Reloading the scene finds Truck unlocked since the last
		// visit and opens the new-car window for it.
		ObscuredPrefs.SetInt("exp", 6000);
		SceneManager.LoadScene("menu");
		Game.Wait(1f);
		Assert.True(Ui.win_NewCar.activeSelf);
		Assert.Equal("Truck", Ui.win_NewCar.GetComponent<UI_NewCar>().txt_CarName.text);

		// Continue closes the window, opens the cars window with Truck spawned, and saves it as
		// currenCar 1.
		Call("win_NewCar UI_NewCar.Click_Continue");
		Assert.False(Ui.win_NewCar.activeSelf);
		Assert.True(Ui.winCars.activeSelf);
		Assert.Equal("Truck(Clone)", RCC_CarControllerV3.instance.name);
		Assert.Equal(1, ObscuredPrefs.GetInt("currenCar", 0));
	}

	[Fact]
	public void EachSocialBonusPaysOnce()
	{
		Game.Start(dataPath);

		// vk is opened twice but pays once. The three different networks bring money from 0 to
		// 4000 in total.
		Call("Garage UI_Garage_controller.OpenSocial vk");
		Call("Garage UI_Garage_controller.OpenSocial vk");
		Call("Garage UI_Garage_controller.OpenSocial inst");
		Call("Garage UI_Garage_controller.OpenSocial gp");

		Assert.Equal(4000, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal("4000", Ui.moneyText.text);
	}

	[Fact]
	public void SignedOutPlayerMustSignInBeforeOnlinePlay()
	{
		Game.Start(dataPath);

		// Once signed out, the sign-in button shows and online play opens only the need-login
		// window.
		Call("Garage UI_Garage_controller.SignOut");
		Assert.True(Ui.btnSignIn.activeSelf);
		Call("Garage UI_Garage_controller.Click_MP_MainMenu");
		Assert.True(Ui.winNeedLoginGPS.activeSelf);
		Assert.False(Ui.winMPv2.activeSelf);

		// SignIn shows the login window, which closes on its own within the 2-second wait. Online
		// play then opens.
		Call("Garage UI_Garage_controller.SignIn");
		Assert.True(Ui.winLogin.activeSelf);
		Game.Wait(2f);
		Assert.False(Ui.winLogin.activeSelf);
		Assert.False(Ui.btnSignIn.activeSelf);
		Call("Garage UI_Garage_controller.Click_MP_MainMenu");
		Assert.True(Ui.winMPv2.activeSelf);
	}

	[Fact]
	public void CameraOrbitsAtTheShownCarsDistance()
	{
		StartWith(("exp", 5000));
		camMainMenu cam = Object.FindObjectOfType<camMainMenu>();
		Game.Wait(5f);
		// After 5 seconds the camera sits sqrt(6² + 2²) ≈ 6.32 from point1 for car 0. For Truck it
		// is sqrt(8² + 3²) ≈ 8.54. Both are compared to one decimal place.
		Assert.Equal((float)System.Math.Sqrt(6 * 6 + 2 * 2), Vector3.Distance(cam.transform.position, cam.point1.transform.position), 1);

		Call("GarageController GarageController.ChangeCar 1");
		Game.Wait(5f);
		Assert.Equal((float)System.Math.Sqrt(8 * 8 + 3 * 3), Vector3.Distance(cam.transform.position, cam.point1.transform.position), 1);
	}
}
