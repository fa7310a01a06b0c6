/*
 * Exercises cloud save and guest login, settings, consent, the update prompt, interstitial and
 * rewarded ads, the shops and the starter, online and social offers, all through the host. Each
 * test starts the game on dataPath and sends "call" commands whose output must not contain
 * "error:". It then checks widgets or saved prefs, often quitting and starting again to prove a
 * value was persisted. Logged swaps Console.Out around an action to read what the game printed,
 * and Now gives Unix seconds for writing saved timestamps.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Assets.SimpleAndroidNotifications;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Profile and cloud save, guest login, settings, consent, new version, ads, shops and offers, through the menu.</summary>
public class ProfileShopTests : GameTest
{
	static UI_Garage_controller Ui { get { return UI_Garage_controller.instance; } }

	static void Call(string line)
	{
		Assert.DoesNotContain("error:", Game.Command("call " + line));
	}

	/// <summary>What the game logs while the action runs.</summary>
	static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// The writer is restored in finally, so an assertion thrown inside the action still leaves
		// later output going to the real console.
		try { action(); } finally { Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>
	/// Seconds since 1970, taken from local DateTime.Now rather than from UTC.
	/// </summary>
	static long Now { get { return (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; } }

	[Fact]
	public void ProgressMadeAfterTheLastUploadBeatsTheOlderCloudCopy()
	{
		Game.Start(dataPath);
		// The true flag adds: 25 gold and 2000 money are uploaded, then 15 gold and 500 money more
		// are earned and never uploaded.
		PlayerInfo.SetCurrency(Currency.Gold, true, 25);
		PlayerInfo.SetCurrency(Currency.MoneySingle, true, 2000);
		PlayfabController.instance.SaveDataToPlayfab();
		Game.Wait(1f);
		PlayerInfo.SetCurrency(Currency.Gold, true, 15);
		PlayerInfo.SetCurrency(Currency.MoneySingle, true, 500);
		Application.Quit();

		Game.Start(dataPath);
		Call("Garage UI_Garage_controller.Click_MP_MainMenu");

		// 40 and 2500 are the local totals. The older cloud copy holds 25 and 2000.
		Assert.Equal("40", Ui.mp_gold.text);
		Assert.Equal("2500", Ui.moneyText.text);
	}

	[Fact]
	public void GuestAccountSignsInOnEveryStart_AndAWrongPasswordShowsTheError()
	{
		Game.Start(dataPath);
		Call("Garage UI_Garage_controller.SignOut");
		Call("LoginGPS LoginGPS.LoginPass");
		Game.Wait(1f);
		// The guest login is stored in prefs and must match the signed-in name on this start and
		// the next.
		string login = ObscuredPrefs.GetString("mobileLogin");
		Assert.Equal(login, PlayfabController.instance.username);
		Application.Quit();

		Game.Start(dataPath);
		Assert.True(PlayfabController.instance.isLoaded);
		Assert.Equal(login, PlayfabController.instance.username);

		// With a wrong stored password, the next sign-in fails: the error window replaces the
		// login window, and the controller flags that it needs to connect.
		ObscuredPrefs.SetString("mobilePass", "wrong-password");
		Call("Garage UI_Garage_controller.SignOut");
		Call("Garage UI_Garage_controller.SignIn");
		Game.Wait(1f);
		Assert.True(Ui.winLoginError.activeSelf);
		Assert.False(Ui.winLogin.activeSelf);
		Assert.True(PlayfabController.instance.isNeedConnect);
	}

	[Fact]
	public void AWriteFailingAfterTheSignInIsNotRetriedInALoop()
	{
		Game.Start(dataPath);
		// The server has dropped the session.
		PlayFab.PlayFabClientAPI.ForgetAllCredentials();
		// Only one UpdateUserData request may appear in the quarter second after the failed save,
		// and the profile stays loaded.
		string log = Logged(() => { PlayfabController.instance.SaveDataToPlayfab(); Game.Wait(0.25f); });
		Assert.Single(Regex.Matches(log, "/Client/UpdateUserData"));
		Assert.True(PlayfabController.instance.isLoaded);
	}

	[Fact]
	public void NewerTitleVersionShowsTheUpdateWindowInThePlayersLanguageAndLocale()
	{
		Game.Start(dataPath);
		Call("Garage UI_Garage_controller.SignOut");
		// A local version older than the title's forces the update window.
		PlayfabController.instance.currVersion = "0.95";
		PlayerPrefs.SetString("lang", "ru");
		CultureInfo culture = CultureInfo.CurrentCulture;
		// A locale whose decimal separator is a comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The culture is restored in finally, so the comma locale cannot leak into other tests.
		try
		{
			Call("Garage UI_Garage_controller.SignIn");
			Game.Wait(1f);
		}
		finally { CultureInfo.CurrentCulture = culture; }

		Assert.True(Ui.winNewVersion.activeSelf);
		Assert.StartsWith("Доступна новая версия", Ui.winNewVersion.GetComponent<UI_NewVersion>().txt.text);
		Assert.Contains("OpenURL market://", Logged(() => Call("winNewVersion UI_NewVersion.Click")));
	}

	[Fact]
	public void SettingsAreSavedAppliedAndRestoredOnTheNextStart()
	{
		Game.Start(dataPath);
		Call("winSettings GameObject.SetActive true");
		// The toggles are switched off first and only then is each handler called, since the
		// handlers read the toggle states.
		foreach (string toggle in new[] { "music", "sound", "shadow" })
			Game.Command("set winSettings/" + toggle + " Toggle.isOn false");
		Call("winSettings Settings.Music");
		Call("winSettings Settings.Sounds");
		Call("winSettings Settings.Shadows");
		Call("winSettings Settings.Quality 2");
		// Resolution option 0 is expected to give a screen width of 960.
		Call("winSettings Settings.Resolutions 0");

		Assert.Equal(0f, Settings.instance.bg_music.volume);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(LightShadows.None, Object.FindObjectOfType<LightController>().GetComponent<Light>().shadows);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(960, Screen.width);
		Application.Quit();

		Game.Start(dataPath);
		// After the restart, the width, the toggles, the highlight on quality option 2 and the
		// muted listener must all come back. Notifications were not touched, so that toggle stays
		// on.
		Assert.Equal(960, Screen.width);
		Call("winSettings GameObject.SetActive true");
		Settings settings = Settings.instance;
		Assert.False(settings.music.isOn || settings.sound.isOn || settings.shadow.isOn);
		Assert.True(settings.notif.isOn);
		Assert.Same(settings.Active, settings.qualitys[2].sprite);
		Assert.Same(settings.noActive, settings.qualitys[1].sprite);
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void NotificationsSwitchedBackOnAreScheduledAgain()
	{
		Game.Start(dataPath);
		Call("winSettings GameObject.SetActive true");
		Game.Command("set winSettings/notif Toggle.isOn false");
		Assert.DoesNotContain("schedule", Logged(() => Call("winSettings Settings.Notif")));
		// With a default of 1, a missing key would read as on, so 0 proves the off state was
		// written.
		Assert.Equal(0, PlayerPrefs.GetInt("Notif", 1));

		Game.Command("set winSettings/notif Toggle.isOn true");
		// Switching notifications back on must schedule them again, which the logged schedule line
		// shows.
		Assert.Contains("schedule #111111", Logged(() => Call("winSettings Settings.Notif")));
		Assert.True(NotificationController.instance);
	}

	[Fact]
	public void ConsentIsAskedUntilAgreed()
	{
		Game.Start(dataPath);
		gdrp consent = Object.FindObjectOfType<gdrp>();
		Assert.True(consent.win.activeSelf);
		// Disagreeing shows the exit panel. Only Agree stops the window from coming back on the
		// next start.
		Call("gdrp gdrp.DisAgree");
		Assert.True(consent.exit.activeSelf);
		Call("gdrp gdrp.Agree");
		Application.Quit();

		Game.Start(dataPath);
		Assert.False(Object.FindObjectOfType<gdrp>().win.activeSelf);
	}

	[Fact]
	public void InterstitialsWaitTheirGapAndAlternateProviders()
	{
		Game.Start(dataPath);
		AdsManager ads = AdsManager.instance;
		// The first interstitial uses provider 1. At 90 s the next one switches to provider 2. A
		// call right after that is held back by the gap and leaves 2. 140 s later the turn goes
		// back to 1.
		Call("Garage UI_Garage_controller.ShowAd");
		Assert.Equal(1, ads.turnAd);

		Game.Wait(90f);
		Call("Garage UI_Garage_controller.ShowAd");
		Assert.Equal(2, ads.turnAd);
		Call("Garage UI_Garage_controller.ShowAd");
		Assert.Equal(2, ads.turnAd);

		Game.Wait(140f);
		Call("Garage UI_Garage_controller.ShowAd");
		Assert.Equal(1, ads.turnAd);
	}

	[Fact]
	public void RewardedAdPaysOnlyTheRewardItWasWatchedFor()
	{
		Game.Start(dataPath);
		PlayerInfo.SetCurrency(Currency.FuelSingle, false, 5);

		// The money ad pays 2000 and leaves the rewarded block shown.
		Call("Garage UI_Garage_controller.FreeMoney");
		Game.Wait(3f);
		Assert.Equal(2000, ObscuredPrefs.GetInt("money", 0));
		Assert.True(Ui.rewardedBlock.activeSelf);

		int fuel = FuelTicketController.instance.fuel_Single;
		// A fuel ad then adds 3 fuel and must not pay the money reward a second time.
		Call("Garage UI_Garage_controller.Click_AD_FuelSingle");
		Game.Wait(3f);
		Assert.Equal(2000, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal(fuel + 3, (int)FuelTicketController.instance.fuel_Single);
	}

	[Fact]
	public void GoldBuysCoinsOnlyWhenThereIsEnough()
	{
		Game.Start(dataPath);
		// 30 gold is added. Coin pack 1 shows 275 coins and leaves 5 gold, so it costs 25. A
		// second try and a SMALL buy then change nothing and show no bought window.
		PlayerInfo.SetCurrency(Currency.Gold, true, 30);
		Call("winShop GameObject.SetActive true");
		ShopController shop = ShopController.instance;
		Assert.Equal("$0.99", shop.prices[4].text);
		Assert.Equal("2600", shop.textCountGold[4].text);
		Assert.Equal("275", shop.countCoinsText[1].text);

		Call("winShop ShopController.clickBuyCoins 1");
		Assert.Equal("5", Ui.mp_gold.text);
		Assert.Equal("275", Ui.mp_money.text);

		Call("winShop ShopController.clickBuyCoins 1");
		Call("winShop ShopController.clickBuy SMALL");
		Assert.Equal("5", Ui.mp_gold.text);
		Assert.Equal("275", Ui.mp_money.text);
		Assert.False(shop.winBuyed.activeSelf);
	}

	[Fact]
	public void CoinAndCarPacksShowTheirInfoAndStayUnpaid()
	{
		Game.Start(dataPath);
		// Opens the car packs and the info for pack 2, which is expected to be the tractor pack.
		Call("SingleShop UI_SingleShopController.OpenMainWindow");
		Call("SingleShop UI_SingleShopController.OpenWindow cars");
		Call("SingleShop UI_SingleShopController.OpenPackInfo 2");
		UI_SingleShopController shop = UI_SingleShopController.instance;
		Assert.Equal("$0.99", shop.priceCars[2].text);
		Assert.Equal("Tractor pack", shop.namePack.text);
		Assert.True(shop.tractors[0].activeSelf);
		Assert.False(shop.suvs[0].activeSelf);

		// No purchase is set to pay, so neither buy grants the pack flag, hides the button or adds
		// money.
		Call("SingleShop UI_SingleShopController.buyCars 2");
		Call("SingleShop UI_SingleShopController.buyCoins 0");
		Assert.False(ObscuredPrefs.GetBool("TRACKTORsPack", false));
		Assert.True(shop.btnBuyCars[2].activeSelf);
		Assert.Equal(0, ObscuredPrefs.GetInt("money", 0));
	}

	[Fact]
	public void StarterOfferOpensOnTheThirdMenuAndCountsDown48Hours()
	{
		// The stored count of 2 is set before the start, which makes this start the third menu
		// opening. The regex accepts 47 h 59 or 48 h 0 because the countdown may tick before it is
		// read.
		ObscuredPrefs.SetInt("openMenu", 2);
		ObscuredPrefs.Save();
		Game.Start(dataPath);

		BeginOfferController offer = BeginOfferController.instance;
		Assert.True(offer.winOffer.activeSelf);
		Assert.Equal("$0.99", offer.price.text);
		Assert.Matches(@"^(47 h\. 59|48 h\. 0) m\. \d+ sec\.$", offer.timers[0].text);
		Assert.True(Ui.btnBeginOffer.activeSelf);
	}

	[Fact]
	public void BoughtOrExpiredStarterOfferStaysClosed()
	{
		Game.Start(dataPath);
		// TestPaysNextPurchase makes the next purchase succeed, so Buy completes and OpenOffer
		// must not show the offer again.
		UnityPurchasing.TestPaysNextPurchase = true;
		Call("BeginOffer BeginOfferController.Buy");
		Call("BeginOffer BeginOfferController.OpenOffer");
		Assert.False(BeginOfferController.instance.winOffer.activeSelf);
		Assert.False(Ui.btnBeginOffer.activeSelf);

		// A close time one second in the past stands for an expired offer on the third opening.
		ObscuredPrefs.SetInt("openMenu", 2);
		ObscuredPrefs.SetLong("timeCloseOffer", Now - 1);
		Application.Quit();
		Game.Start(dataPath);
		Assert.False(BeginOfferController.instance.winOffer.activeSelf);
		Assert.False(Ui.btnBeginOffer.activeSelf);
	}

	[Fact]
	public void OnlinePackPopsUpOnEverySecondVisitUntilBought()
	{
		Game.Start(dataPath);
		// The pack stays hidden on the first visit and opens on the second.
		Call("Garage UI_Garage_controller.Click_MP_MainMenu");
		OnlineOfferController online = Object.FindObjectOfType<OnlineOfferController>();
		Assert.False(online.window.activeSelf);
		Call("winMPv2 UIMP_MainMenu.Click_Back");
		Call("Garage UI_Garage_controller.Click_MP_MainMenu");
		Assert.True(online.window.activeSelf);
		Assert.Equal("$0.99", online.price.text);

		// The window is closed by hand before the purchase, so the two visits after it show
		// whether the bought pack still pops up.
		online.window.SetActive(false);
		UnityPurchasing.TestPaysNextPurchase = true;
		Call("OnlineOffer OnlineOfferController.BuyPack");
		for (int i = 0; i < 2; i++)
		{
			Call("winMPv2 UIMP_MainMenu.Click_Back");
			Call("Garage UI_Garage_controller.Click_MP_MainMenu");
		}
		Assert.False(online.window.activeSelf);
	}

	[Fact]
	public void SocialPanelsCloseOnceEachBonusIsClaimed()
	{
		Game.Start(dataPath);
		SocialRewardController social = SocialRewardController.instance;
		// Claiming vk and fb hides their panels, while the inst panel, the window and the garage
		// vk button stay. Claiming inst then closes the window and hides that button.
		social.win_Social.SetActive(true);
		Call("Garage UI_Garage_controller.OpenSocial vk");
		Call("Garage UI_Garage_controller.OpenSocial fb");
		Assert.False(social.vkPanel.activeSelf || social.fbPanel.activeSelf);
		Assert.True(social.instPanel.activeSelf && social.win_Social.activeSelf && Ui.vk.activeSelf);

		Call("Garage UI_Garage_controller.OpenSocial inst");
		Assert.False(social.win_Social.activeSelf || Ui.vk.activeSelf);
	}
}
