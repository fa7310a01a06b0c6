/*
 * Drives garage paint, ad upgrades, the chosen car, free money and the single shop through the
 * host. It reuses GarageTests' StartWith and Call, so prefs are saved before start and each
 * command fails the test on an error. Paid-pack tests set UnityPurchasing.TestPaysNextPurchase
 * just before a buy. A buy without it is expected to change nothing, and with it the pack's effect
 * shows at once. Restart quits and starts again without touching prefs, so it checks what a new
 * start keeps.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The garage's paint, ad upgrades, chosen car and free money, and the single shop's prices and paid packs,
/// driven through the host's menu as a player's taps would.</summary>
public class GarageShopTests : GameTest
{
	static UI_Garage_controller Ui { get { return UI_Garage_controller.instance; } }

	void StartWith(params (string key, int value)[] prefs) { GarageTests.StartWith(dataPath, prefs); }

	static void Call(string line) { GarageTests.Call(line); }

	/// <summary>
	/// The shown car's material colour under "_BaseColor", which both previews and purchases
	/// change.
	/// </summary>
	static Color Paint { get { return CarSettings.instance.carMat.GetColor("_BaseColor"); } }

	static void Restart(string dataPath)
	{
		Application.Quit();
		Game.Start(dataPath);
	}

	[Fact]
	public void SwatchPaintBoughtWithMoneyOrAnAdIsSavedAndKept()
	{
		StartWith(("money", 2000), ("exp", 5000));
		Call("Garage UI_Garage_controller.OpenWinUpgrade color");
		// SetColor only previews: swatch0 shows red, and BackToBaseColor puts the car's gray back
		// without buying.
		Call("GarageController GarageController.SetColor swatch0");
		Assert.Equal(Color.red, Paint);
		Call("GarageController GarageController.BackToBaseColor");
		Assert.Equal(Color.gray, Paint);

		Call("GarageController GarageController.SetColor swatch2");
		// Buying with 2000 money leaves 0 and saves the blue under color0, the key for car 0.
		Call("GarageController GarageController.BuyColor");
		Assert.Equal(new Color32(0, 0, 255, 255), ObscuredPrefs.GetColor("color0", new Color32()));
		Assert.Equal(0, ObscuredPrefs.GetInt("money", 0));

		Call("GarageController GarageController.ChangeCar 1");
		Call("GarageController GarageController.SetColor swatch1");
		// Car 1 is usable because of the seeded exp. Its green is paid with an ad, and after the
		// wait it is saved under color1.
		Call("GarageController GarageController.BuyColorAds");
		Game.Wait(3f);
		Assert.Equal(new Color32(0, 255, 0, 255), ObscuredPrefs.GetColor("color1", new Color32()));

		// After the restart, the last shown car, Truck, comes back in its bought green. Stepping
		// back shows car 0's blue, so each car keeps its own colour.
		Restart(dataPath);
		Assert.Equal("Truck", CarSettings.instance.name);
		Assert.Equal(Color.green, Paint);
		Call("GarageController GarageController.ChangeCar -1");
		Game.Wait(0.1f);
		Assert.Equal(new Color(0f, 0f, 1f), Paint);
	}

	[Fact]
	public void AdUpgradeIsOfferedOnlyBelowLevel20()
	{
		// At level 19 the ad button shows. One ad upgrade reaches 20, the top level, and the
		// button hides.
		StartWith(("speed0", 19));
		WinUpgradeController upgrade = Ui.winUpgrade.GetComponent<WinUpgradeController>();
		Call("Garage UI_Garage_controller.OpenWinUpgrade speed");
		Assert.True(upgrade.adsButton.activeSelf);

		Call("winUpgrade WinUpgradeController.BuyUpgradeAds");
		Game.Wait(3f);

		Assert.Equal(20, ObscuredPrefs.GetInt("speed0", 0));
		Assert.Equal("Level 20/20", upgrade.level.text);
		Assert.False(upgrade.adsButton.activeSelf);
	}

	[Fact]
	public void CarOpenedByAPackIsTheCarOfTheNextStart()
	{
		Game.Start(dataPath);
		UnityPurchasing.TestPaysNextPurchase = true;
		// The car pack is paid. The two relative steps then move past Truck to a car that is still
		// locked.
		Call("SingleShop UI_SingleShopController.buyCars 1");
		Call("GarageController GarageController.ChangeCar 1");
		Call("GarageController GarageController.ChangeCar 1");
		Assert.True(Ui.lockCar.activeSelf);

		Restart(dataPath);
		// After the restart the car opened by the pack, Truck, is the shown car and can be played.
		Assert.Equal("Truck", Ui.carName.text);
		Assert.True(Ui.btnPlay.activeSelf);
	}

	[Fact]
	public void FreeMoneyButtonShowsInTheUpgradeWindowBelow4000()
	{
		StartWith(("money", 3000));
		Call("Garage UI_Garage_controller.OpenWinUpgrade power");
		// activeInHierarchy is used because the button sits inside the upgrade window, which must
		// be open too.
		Assert.True(Ui.btnGetFreeUpgradeMoney.activeInHierarchy);

		Call("Garage UI_Garage_controller.GetFreeMoneyUpg");
		Game.Wait(3f);
		// 3000 plus the ad's money gives 5000. The button hides and stays hidden when another
		// upgrade window opens.
		Assert.Equal(5000, ObscuredPrefs.GetInt("money", 0));
		Assert.False(Ui.btnGetFreeUpgradeMoney.activeSelf);

		Call("Garage UI_Garage_controller.OpenWinUpgrade speed");
		Assert.False(Ui.btnGetFreeUpgradeMoney.activeSelf);
	}

	[Fact]
	public void BothShopTabsShowPrices()
	{
		Game.Start(dataPath);
		UI_SingleShopController shop = UI_SingleShopController.instance;

		// BuyColor with no money opens the coin shop and its animation. Its price labels are then
		// filled in.
		Call("GarageController GarageController.BuyColor");
		Assert.True(shop.coinsAnimation.gameObject.activeSelf);
		Assert.Equal("$0.99", shop.priceCoins[3].text);
		Call("SingleShop UI_SingleShopController.OpenWindow cars");
		Assert.Equal("$0.99", shop.priceCars[0].text);
	}

	[Fact]
	public void AllCarsPurchaseOpensEveryCarOnlyWhenPaid()
	{
		Game.Start(dataPath);
		Call("GarageController GarageController.ChangeCar 1");
		// The unpaid Buy leaves car 1 locked. ChangeCar 0 redraws the current car without moving.
		Call("Garage UI_Garage_controller.Buy");
		Call("GarageController GarageController.ChangeCar 0");
		Assert.True(Ui.lockCar.activeSelf);

		// Paid, the same Buy opens every car. The current car unlocks, and stepping on to Tractor
		// shows Play.
		UnityPurchasing.TestPaysNextPurchase = true;
		Call("Garage UI_Garage_controller.Buy");
		Call("GarageController GarageController.ChangeCar 0");
		Assert.False(Ui.lockCar.activeSelf);
		Call("GarageController GarageController.ChangeCar 1");
		Assert.Equal("Tractor", Ui.carName.text);
		Assert.True(Ui.btnPlay.activeSelf);
	}

	[Fact]
	public void CoinPackAddsItsMoneyOnlyWhenPaid()
	{
		Game.Start(dataPath);
		Call("SingleShop UI_SingleShopController.buyCoins 1");
		Assert.Equal(0, ObscuredPrefs.GetInt("money", 0));

		UnityPurchasing.TestPaysNextPurchase = true;
		Call("SingleShop UI_SingleShopController.buyCoins 1");
		// The paid coin pack 1 adds 25000, and the money label updates with no restart.
		Assert.Equal(25000, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal("25000", Ui.moneyText.text);
	}

	[Fact]
	public void PaidNoAdsSwapsItsButtonAtOnce()
	{
		Game.Start(dataPath);
		// Unpaid, the button stays and DisableAds stays false. Paid, the button is replaced by
		// buyedAds at once.
		Call("Garage UI_Garage_controller.BuyDisableAds");
		Assert.True(Ui.btnDisableAds.activeSelf);
		Assert.False(ObscuredPrefs.GetBool("DisableAds", false));

		UnityPurchasing.TestPaysNextPurchase = true;
		Call("Garage UI_Garage_controller.BuyDisableAds");
		Assert.False(Ui.btnDisableAds.activeSelf);
		Assert.True(Ui.buyedAds.activeSelf);
	}
}
