/*
 * Drives the online garage end to end by sending the host text commands ("call <object>
 * <Type>.<Method> args" and "set <object> <Type>.<field> value") through Game.Command, then checks
 * menu state, PlayerInfo fields and the strings saved in ObscuredPrefs. Every test begins with
 * StartOnline, so the gold and money it passes are all the test has to spend. Cmd fails the test
 * as soon as a command's output contains "error:", so a missing object or method fails at the
 * command that caused it. Items that screens spawn at run time are reached through Click, which
 * finds the component and addresses its GameObject by the "name#n" form that Of builds.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The online garage and its collections: car browsing and upgrades, flags and colours, crates, drivers,
/// animations and emoji sets, avatars and the nickname, played through the host's menu.</summary>
public class CollectionsTests : GameTest {
	static string Cmd(string line) {
		string output = Game.Command(line);
		Assert.DoesNotContain("error:", output);
		return output;
	}

	/// <summary>The host's name ("name#n") of a list item the screen spawned.</summary>
	static string Of(Component c) {
		// n counts from 1 among GameObjects of the same name, in the order
		// EngineHost.AllGameObjects lists them, so if IndexOf returns 2 the item becomes "Item#3".
		GameObject[] same = EngineHost.AllGameObjects.Where(g => g.name == c.gameObject.name).ToArray();
		return c.gameObject.name + "#" + (Array.IndexOf(same, c.gameObject) + 1);
	}

	static void Click<T>(Func<T, bool> which) where T : Component {
		// First throws when nothing matches, and FindObjectsOfType only sees components on active
		// GameObjects, so the panel holding the item has to be opened before the click.
		Cmd("call " + Of(UnityEngine.Object.FindObjectsOfType<T>().First(which)) + " " + typeof(T).Name + ".Click");
	}

	static UIMP_MainMenu Mp { get { return UIMP_MainMenu.instance; } }
	static CarInfo Buggy { get { return PlayerInfo.GetCarProgress("Buggy"); } }

	void StartOnline(int gold = 0, int money = 0) {
		Game.Start(dataPath);
		// Set after Game.Start and before the menu opens, so every screen sees these amounts. The
		// upgrade and colour tests rely on the flag true adding the amount: 499 plus 1 must reach
		// a price of 500.
		PlayerInfo.SetCurrency(Currency.Gold, true, gold);
		PlayerInfo.SetCurrency(Currency.Money, true, money);
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
	}

	/// <summary>The crate clock: the machine's time in seconds since 1970.</summary>
	static long Now() { return (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; }

	[Fact]
	public void BrowsingWrapsShowsTheCraftsOfALockedCarAndSavesOnlyAnUnlockedOne() {
		StartOnline();
		// Stepping back from the first car wraps to Rally, which is locked, with 0 of 30 crafts
		// collected.
		Cmd("call winMPv2 UIMP_MainMenu.Click_ChangeCar false");
		Assert.Equal("Rally", Mp.txt_carName.text);
		Assert.True(Mp.go_lockCar.activeSelf);
		Assert.Equal("0/30", Mp.txt_carCraft.text);

		ObscuredPrefs.SetString("Pickup", "Pickup 10 0 0 0 0 0 0 0");
		// The first step forward wraps from Rally to car 0 and saves it. The second step reaches
		// car 1, which the Pickup save string written above has to unlock, since its lock is
		// expected hidden and index 1 saved.
		Cmd("call winMPv2 UIMP_MainMenu.Click_ChangeCar true");
		Assert.Equal(0, ObscuredPrefs.GetInt("currenCar_MP", -1));
		Cmd("call winMPv2 UIMP_MainMenu.Click_ChangeCar true");
		Assert.False(Mp.go_lockCar.activeSelf);
		Assert.Equal(1, ObscuredPrefs.GetInt("currenCar_MP", -1));
	}

	[Fact]
	public void UpgradeIsBoughtWithOnlineMoneyOnlyWhenItCovers() {
		StartOnline(money: 499);
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade Engine");
		Assert.Equal("500", Mp.txt_upgrade_Price.text);
		// 499 money against a price of 500 is refused, so the engine stays at level 0.
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade_Buy");
		Assert.Equal(0, Buggy.engine);

		PlayerInfo.SetCurrency(Currency.Money, true, 1);
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade_Buy");
		Assert.Equal(1, Buggy.engine);
		Assert.Equal(0, PlayerInfo.money);
		// One level fills a tenth of the bar, checked to 3 decimal places.
		Assert.Equal(0.1f, Mp.progress_Engine.fillAmount, 3);
	}

	[Fact]
	public void RewardedAdGivesOneUpgradeLevelFree() {
		StartOnline();
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade Nitro");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade_AD");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade_AD");
		// The ad button is clicked twice, yet once 3 seconds of game time have passed the test
		// expects exactly one level and the upgrade panel closed.
		Game.Wait(3f);
		Assert.Equal(1, Buggy.nitro);
		Assert.False(Mp.go_Upgrade.activeSelf);
	}

	[Fact]
	public void FlagBoughtWithGoldIsPutOnTheCarAndCanBeTakenOff() {
		StartOnline(gold: 10);
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_OpenWindow");
		Click<UIMP_FlagBtn>(b => b.flagData.displayName == "Checkered");
		Assert.Equal("10", Mp.txt_btnBuyFlag_Gold.text);
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_Buy true");
		Assert.Equal(0, PlayerInfo.gold);
		Assert.Equal("Checkered", Buggy.flag_curr.displayName);

		// Taking the flag off clears flag_curr but keeps the bought flag in the inventory.
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_Del");
		Assert.Null(Buggy.flag_curr);
		Assert.Single(Buggy.flags_inventory);
	}

	[Fact]
	public void ColourIsRefusedWhenMoneyIsShortThenBoughtAndPainted() {
		StartOnline(money: 499);
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_OpenWindow");
		Click<UIMP_ColorBtn>(b => b.colorData.displayName == "Red");
		// The colour also costs 500: 499 is refused, and the added 1 lets the purchase go through
		// and leaves 0.
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_Buy false");
		Assert.Null(Buggy.color_curr);

		PlayerInfo.SetCurrency(Currency.Money, true, 1);
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_Buy false");
		Assert.Equal("Red", Buggy.color_curr.displayName);
		Assert.Equal(0, PlayerInfo.money);
	}

	[Fact]
	public void BackClosesTheOpenPanelThenLeavesForTheSinglePlayerGarage() {
		StartOnline();
		Cmd("call go_MP_mainMenu GameObject.SetActive false");
		Cmd("call go_Crates GameObject.SetActive true");
		// With a sub-panel open, the first Back only swaps it for the online main menu. The second
		// Back leaves the online menu for the main garage.
		Cmd("call winMPv2 UIMP_MainMenu.Click_Back");
		Assert.False(Mp.go_Crates.activeSelf);
		Assert.True(Mp.go_MP_mainMenu.activeSelf);

		Cmd("call winMPv2 UIMP_MainMenu.Click_Back");
		Assert.False(Mp.go_MP.activeSelf);
		Assert.True(Mp.go_Main.activeSelf);
	}

	static UIMP_Crates Crates { get { return UIMP_Crates.instance; } }

	void OpenCrates(string crate) {
		Cmd("call go_Crates GameObject.SetActive true");
		Click<UIMP_CrateListItem>(i => i.crateData.crateName == crate);
	}

	[Fact]
	public void OpeningACrateGrantsEveryRevealedRewardAndRestartsItsTimer() {
		StartOnline();
		OpenCrates("Big");
		Cmd("call go_Crates UIMP_Crates.Click_Open");
		// At most 10 taps, so a crate that never shows its rewards fails the asserts below instead
		// of looping forever.
		for (int tap = 0; tap < 10 && !Crates.window_CreateListRewards.activeSelf; tap++)
			Cmd("call go_Crates UIMP_Crates.Tap_Crate");

		CrateInfo big = PlayerInfo.GetCreate("Big");
		Assert.Equal(5, big.rewardListGet.Count);
		Assert.Equal(5, Crates.listRewardPanel.transform.childCount);
		// The as-cast gives null for crafts that are not CurrencyData, and the implicit bool of
		// Object turns null, or a destroyed object, into false, so those rewards are left out of
		// the sum.
		Func<Currency, int> paid = c => big.rewardListGet.Where(r => (r.craft as CurrencyData) && ((CurrencyData)r.craft).currency == c).Sum(r => r.num);
		Assert.InRange(paid(Currency.Money), 400, 1000);
		Assert.Equal(paid(Currency.Money), PlayerInfo.money);
		Assert.Equal(paid(Currency.Gold), PlayerInfo.gold);
		Assert.Equal(0, big.num);
		// The timer restarts 24 hours (86400 s) ahead of the moment of opening, with up to 10 s
		// allowed for the gap before Now runs. Now reads the machine's local time, not UTC.
		Assert.InRange(big.timeStamp - Now(), 86390, 86400);

		Cmd("call go_Crates UIMP_Crates.ReturnToCrateMainMenu");
		Assert.True(Crates.go_Timer.activeSelf);
		Assert.True(Crates.btn_Buy1.activeSelf);
	}

	[Fact]
	public void CrateIsBoughtWithGoldOrTheGoldShopOpens() {
		StartOnline();
		OpenCrates("Medium");
		// With no gold the purchase opens the gold shop rather than the money shop, and the count
		// stays at the 1 crate it started with.
		Cmd("call go_Crates UIMP_Crates.Click_Buy1");
		Assert.True(UI_Garage_controller.instance.winShop.activeSelf);
		Assert.False(UI_Garage_controller.instance.winShopMoney.activeSelf);
		Assert.Equal(1, PlayerInfo.GetCreate("Medium").num);

		PlayerInfo.SetCurrency(Currency.Gold, true, 110);
		Cmd("call go_Crates UIMP_Crates.Click_Buy1");
		Cmd("call go_Crates UIMP_Crates.Click_Buy5");
		// 1 + 1 + 5 = 7 crates, and the 110 gold covers both purchases exactly.
		Assert.Equal(7, PlayerInfo.GetCreate("Medium").num);
		Assert.Equal(0, PlayerInfo.gold);
		Assert.StartsWith("Small,0,1,", ObscuredPrefs.GetString("Crates"));
		Assert.Contains("Medium,0,7,", ObscuredPrefs.GetString("Crates"));
	}

	[Fact]
	public void AdGivesASmallCrateForOneOfTheFreeOnes() {
		StartOnline();
		CrateInfo small = PlayerInfo.GetCreate("Small");
		// Emptying the crate and pushing its timer an hour out is what brings up the ad button.
		small.num = 0;
		small.timeStamp = Now() + 3600;
		OpenCrates("Small");
		Assert.True(Crates.btn_GetAds.activeSelf);

		Cmd("call go_Crates UIMP_Crates.Click_GetAD");
		Cmd("call go_Crates UIMP_Crates.Click_GetAD");
		Game.Wait(3f);
		Assert.Equal(1, small.num);
		Assert.Equal(2, small.num_Free);
		Assert.True(Crates.btn_Open.activeSelf);
	}

	[Fact]
	public void CountdownReachingZeroOnScreenAddsOneCrate() {
		StartOnline();
		CrateInfo medium = PlayerInfo.GetCreate("Medium");
		medium.num = 0;
		medium.timeStamp = Now() + 3600;
		OpenCrates("Medium");
		Assert.True(Crates.go_Timer.activeSelf);

		// Moving the timestamp to now, then letting a second of game time pass, lets the on-screen
		// countdown reach zero while the crate screen is open.
		medium.timeStamp = Now();
		Game.Wait(1f);
		Assert.Equal(1, medium.num);
		Assert.False(Crates.go_Timer.activeSelf);
		Assert.True(Crates.btn_Open.activeSelf);
	}

	[Fact]
	public void DriverAnimationAndEmojiSetAreBoughtAndSelectedWhenAffordable() {
		StartOnline(gold: 100, money: 1000);
		Cmd("call go_Drivers GameObject.SetActive true");
		// Drivers, animations and emoji sets all use UIMP_DriverItem, so the implicit bool test
		// skips items that carry none of the wanted data.
		Click<UIMP_DriverItem>(i => i.driverData && i.driverData.displayName == "Racer");
		Assert.Equal("+10%", UIMP_Driver.instance.txt_ChangeReward.text);
		Cmd("call go_Drivers UIMP_Driver.Click_Buy true");
		Click<UIMP_DriverItem>(i => i.driverData && i.driverData.displayName == "Ace");
		Cmd("call go_Drivers UIMP_Driver.Click_Buy true");
		// Ace is missing from the saved list, so the test expects the second purchase to be
		// refused with what is left.
		Assert.Equal("Rookie,0 Racer,1", ObscuredPrefs.GetString("Drivers"));
		// The panel is closed so that the next FindObjectsOfType sees only the items of the panel
		// opened next.
		Cmd("call go_Drivers GameObject.SetActive false");

		Cmd("call go_Animations GameObject.SetActive true");
		Click<UIMP_DriverItem>(i => i.animationData && i.animationData.displayName == "Wave");
		Cmd("call go_Animations UIMP_Driver.Click_Buy false");
		Assert.Equal("Idle,0 Wave,1", ObscuredPrefs.GetString("Animations"));
		Cmd("call go_Animations GameObject.SetActive false");

		Cmd("call go_Emojis GameObject.SetActive true");
		Click<UIMP_DriverItem>(i => i.emojiData && i.emojiData.displayName == "Party");
		Cmd("call go_Emojis UIMP_Driver.Click_Buy true");
		Assert.Equal("Classic,0 Party,1", ObscuredPrefs.GetString("Emojis"));
		// Gold fell from 100 to 50 over the two purchases made with true, and money from 1000 to 0
		// over the one made with false.
		Assert.Equal(50, PlayerInfo.gold);
		Assert.Equal(0, PlayerInfo.money);
	}

	[Fact]
	public void DeletingTheSelectedDriverFallsBackToTheFirstAndSelectPicksItAgain() {
		StartOnline();
		PlayerInfo.AddDriver(AllData.Instance.GetDriver("Racer"));
		Cmd("call go_Drivers GameObject.SetActive true");
		Cmd("call go_Drivers UIMP_Driver.Click_Delete");
		// The test expects the added Racer to be the selected driver. Deleting it keeps Racer
		// listed with 0, while the first driver, Rookie, gets 1.
		Assert.Equal("Rookie,1 Racer,0", ObscuredPrefs.GetString("Drivers"));

		Click<UIMP_DriverItem>(i => i.driverData.displayName == "Racer");
		Cmd("call go_Drivers UIMP_Driver.Click_Select");
		Assert.Equal("Rookie,0 Racer,1", ObscuredPrefs.GetString("Drivers"));
	}

	[Fact]
	public void OnlyAnOwnedAvatarIsChosenAndShownInTheHeader() {
		StartOnline();
		PlayerInfo.AddAvatar(AllData.Instance.GetAvatar("Wolf"), false);
		Cmd("call go_Avatar GameObject.SetActive true");
		// Clicking an item that has no avatarInfo leaves the current avatar at Fox.
		Click<UIMP_AvatarsItem>(i => i.avatarInfo == null);
		Assert.Equal("Fox", PlayerInfo.GetAvatarCurrent().avatarName);

		Click<UIMP_AvatarsItem>(i => i.avatarInfo != null && i.avatarInfo.avatarName == "Wolf");
		Assert.Equal("Fox,0 Wolf,1", ObscuredPrefs.GetString("Avatars"));
		// Assert.Same checks that the header shows the very sprite object of Wolf's icon, not
		// merely an equal one.
		Assert.Same(AllData.Instance.GetAvatar("Wolf").icon, Mp.img_Avatar.sprite);
	}

	void Rename(string name) {
		Cmd("set input_Username InputField.text " + name);
		Cmd("call go_Avatar UIMP_Avatars.Click_ChangeUsername");
	}

	[Fact]
	public void FirstRenameIsFreeLaterOnesCostGold() {
		StartOnline();
		Cmd("call go_Avatar GameObject.SetActive true");
		// After "ab" the rename to "Speedy" is still free, so "ab" must not have used up the free
		// rename.
		Rename("ab");
		Rename("Speedy");
		Assert.Equal("Speedy", ObscuredPrefs.GetString("username"));
		Assert.Equal("Speedy", PlayfabController.instance.displayName);
		Assert.True(UIMP_Avatars.instance.go_BtnGold.activeSelf);

		Rename("Rocket");
		// With no gold the second rename is refused. After 50 gold is added it goes through and
		// leaves 0 gold.
		Assert.Equal("Speedy", PlayerInfo.username);
		PlayerInfo.SetCurrency(Currency.Gold, true, 50);
		Rename("Rocket");
		Assert.Equal("Rocket", PlayerInfo.username);
		Assert.Equal(0, PlayerInfo.gold);
	}
}
