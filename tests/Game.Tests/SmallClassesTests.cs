/*
 * Tests small game components on their own: each test builds GameObjects by hand, runs engine
 * frames through EngineHost and then checks active flags, texts and saved prefs. BuildCar,
 * OpenRimList and ShownDisks are used together by the rim tests. Calling
 * EngineHost.Reset(dataPath) and rebuilding checks what survives a reload. Store tests set
 * UnityPurchasing.TestPaysNextPurchase before a click so that the purchase succeeds.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's small classes: rim/tyre shop rows, store, AdMob wrapper, languages, crate model.</summary>
public class SmallClassesTests : GameTest
{
	/// <summary>
	/// Name of the car object; the chosen rim is saved under this name plus "disk".
	/// </summary>
	const string Car = "Jeep(Clone)";

	/// <summary>
	/// Children made inactive start hidden, so a test can tell which rim or tyre the car shows from
	/// activeSelf alone.
	/// </summary>
	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		go.SetActive(active);
		return go;
	}

	/// <summary>The garage car with one wheel anchor and a wheel prefab of three rims and two tyres.</summary>
	static WheelsTiresCarController BuildCar()
	{
		var car = new GameObject(Car);
		car.AddComponent<RCC_CarControllerV3>();
		var wheel = new GameObject("Wheel");
		var diskTire = wheel.AddComponent<DiskTire>();
		// All three rims and both tyres start hidden; ShownDisks later reads which ones the car
		// switched on.
		diskTire.disks = Enumerable.Range(0, 3).Select(i => Child(wheel, "disk" + i, false)).ToArray();
		diskTire.tires = Enumerable.Range(0, 2).Select(i => Child(wheel, "tire" + i, false)).ToArray();
		diskTire.iconsDisks = new Sprite[3];
		diskTire.iconsTires = new Sprite[2];
		var wheels = car.AddComponent<WheelsTiresCarController>();
		// One anchor and no left wheels, so only one DiskTire ends up under the car, which
		// ShownDisks needs for Single().
		wheels.wheels = new[] { Child(car, "anchor").transform };
		wheels.wheelsLeft = new Transform[0];
		wheels.wheel = wheel;
		wheels.s = 1;
		// One frame is run so the car's components start before the test reads or changes them.
		EngineHost.RunFrame(0.02f);
		return wheels;
	}

	/// <summary>Opens the rim/tyre window and returns its rim rows.</summary>
	static ItemListWheelsTires[] OpenRimList()
	{
		var itemGo = new GameObject("Item");
		var item = itemGo.AddComponent<ItemListWheelsTires>();
		item.icon = Child(itemGo, "Icon").AddComponent<Image>();
		item.priceText = Child(itemGo, "Price").AddComponent<Text>();
		item.buttonBuy = Child(itemGo, "Buy");
		var window = new GameObject("WindowDiskTire");
		// The window stays inactive while its fields are set and is only activated afterwards, so
		// activation finds item and both lists assigned.
		window.SetActive(false);
		var controller = window.AddComponent<WindowDiskTireController>();
		controller.item = item;
		controller.listDisk = Child(window, "ListDisk").AddComponent<RectTransform>();
		controller.listTires = Child(window, "ListTires").AddComponent<RectTransform>();
		window.SetActive(true);
		// Only the rim list is returned, and the tests treat row i as rim i.
		return controller.listDisk.GetComponentsInChildren<ItemListWheelsTires>();
	}

	static bool[] ShownDisks(WheelsTiresCarController car)
	{
		// Single() fails the test if the car holds no DiskTire or more than one.
		return car.GetComponentsInChildren<DiskTire>().Single().disks.Select(d => d.activeSelf).ToArray();
	}

	[Fact]
	public void BoughtRimStaysBoughtAndChosenAcrossReload()
	{
		new GameObject("Fuel").AddComponent<FuelTicketController>();
		ObscuredPrefs.SetInt("money", 5000);
		var car = BuildCar();

		// Money goes from 5000 to 500, so rim 2 costs 4500 here, and buying it also puts it on the
		// car.
		OpenRimList()[2].Buy();

		Assert.Equal(500, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal(new[] { false, false, true }, ShownDisks(car));

		// After the reset the bought and chosen state can only come back from saved prefs.
		EngineHost.Reset(dataPath);
		car = BuildCar();
		var rows = OpenRimList();
		// The bought rim 2 hides its Buy button, while the unbought rim 1 still shows it.
		Assert.False(rows[2].buttonBuy.activeSelf);
		Assert.True(rows[1].buttonBuy.activeSelf);
		Assert.Equal(new[] { false, false, true }, ShownDisks(car));
	}

	[Fact]
	public void RimNotBoughtCannotBeChosen()
	{
		var car = BuildCar();

		// Choosing an unbought rim writes no choice, because the pref keeps its default of 0, and
		// rim 0 stays shown.
		OpenRimList()[1].Choose();

		Assert.Equal(0, ObscuredPrefs.GetInt(Car + "disk", 0));
		Assert.Equal(new[] { true, false, false }, ShownDisks(car));
	}

	[Fact]
	public void PaidNoAdsTurnsInterstitialsOff()
	{
		var ads = new GameObject("Ads").AddComponent<AdsManager>();
		var store = new GameObject("IAP").AddComponent<IAPManager>();

		// Makes the next purchase pay, so the store's success path runs.
		UnityPurchasing.TestPaysNextPurchase = true;
		store.OnPurchaseClicked("ADS");

		Assert.True(ads.noAds);
		Assert.True(ObscuredPrefs.GetBool("DisableAds", false));
	}

	[Fact]
	public void PaidGoldPackAddsItsGold()
	{
		new GameObject("Fuel").AddComponent<FuelTicketController>();
		new GameObject("PlayFab").AddComponent<PlayfabController>();
		var store = new GameObject("IAP").AddComponent<IAPManager>();
		int before = PlayerInfo.gold;

		UnityPurchasing.TestPaysNextPurchase = true;
		store.OnPurchaseClicked("MEDIUM");

		// countGold[2] is the amount expected for "MEDIUM"; the in-memory gold and the saved
		// MP_gold must both grow by it.
		Assert.Equal(before + store.countGold[2], PlayerInfo.gold);
		Assert.Equal(before + store.countGold[2], ObscuredPrefs.GetInt("MP_gold", 0));
	}

	[Fact]
	public void RewardedAdPaysThroughAdsManager_WithOrWithoutTheAnalytics()
	{
		var ads = new GameObject("Ads").AddComponent<AdsManager>();
		new GameObject("FB").AddComponent<FBController>();
		var admob = new GameObject("AdMob").AddComponent<AdmobAdsController>();
		int paid = 0;
		ads.AdsFinished += () => paid++;

		for (int round = 1; round <= 2; round++)
		{
			// turnAd is set again before each round rather than left from the one before.
			ads.turnAd = 2;
			ads.RewardedAds();
			// Thirty frames of 0.1 s, which is 3 s of game time, for the ad to show and finish.
			for (int i = 0; i < 30; i++)
				EngineHost.RunFrame(0.1f);
			Assert.Equal(round, paid);
			// Round two runs with FBController.instance cleared and must still pay exactly once.
			FBController.instance = null;
		}
		Assert.True(admob.rewardBasedVideo.IsLoaded());
	}

	[Fact]
	public void ChoseLangSwitchesTextsAndIsKeptAcrossReload()
	{
		var loc = new GameObject("Localisation").AddComponent<Localisation>();
		Assert.Equal("Finish!", loc.GetText("finish"));

		// ChoseLang switches English to Russian here and saves "ru" under "lang".
		loc.ChoseLang();
		Assert.Equal("Финиш!", loc.GetText("finish"));
		Assert.Equal("ru", PlayerPrefs.GetString("lang", "en"));
		string en = System.IO.Path.Combine(Application.dataPath, "Data", "Strings", "en.txt");
		// Every key in en.txt, meaning the text before the first '=' on lines that have one and
		// don't start with '#', must also have a text in the new language.
		foreach (string line in System.IO.File.ReadAllLines(en).Where(l => l.Contains("=") && !l.StartsWith("#")))
			Assert.NotNull(loc.GetText(line.Substring(0, line.IndexOf('='))));

		EngineHost.Reset(dataPath);
		loc = new GameObject("Localisation").AddComponent<Localisation>();
		Assert.Equal("Финиш!", loc.GetText("finish"));
		// After the reload the saved language is back; a second ChoseLang returns to English.
		loc.ChoseLang();
		Assert.Equal("Finish!", loc.GetText("finish"));
	}

	[Fact]
	public void SceneLightFollowsTheSavedShadowChoice()
	{
		// The choice is saved before the light's controller exists, so the controller reads it
		// once it runs.
		PlayerPrefs.SetInt("Shadows", 0);
		var light = new GameObject("Sun").AddComponent<Light>();
		light.shadows = LightShadows.Hard;
		light.gameObject.AddComponent<LightController>();

		EngineHost.RunFrame(0.02f);

		Assert.Equal(LightShadows.None, light.shadows);
	}

	[Fact]
	public void CrateShowsItsSizeOpensAndEmptiesOnTheLastReward()
	{
		var crateGo = new GameObject("Crate");
		var crate = crateGo.AddComponent<crateController>();
		crate.models = new[] { Child(crateGo, "small"), Child(crateGo, "medium"), Child(crateGo, "big") };
		crate.lid = Child(crateGo, "lid");
		crate.rewardFx = Child(crateGo, "fx");
		var data = ScriptableObject.CreateInstance<CrateData>();
		data.size = Size.Medium;

		// Size.Medium shows only models[1], since the models are ordered small, medium, big.
		crate.setup(data);
		Assert.Equal(new[] { false, true, false }, crate.models.Select(m => m.activeSelf).ToArray());
		Assert.False(crate.openState);

		crate.Open();
		// A reward that is not the last leaves the crate open and its model shown; GetReward(true)
		// hides it.
		crate.GetReward(false);
		Assert.True(crate.openState);
		Assert.True(crate.models[1].activeSelf);
		crate.GetReward(true);
		Assert.False(crate.models[1].activeSelf);
	}
}
