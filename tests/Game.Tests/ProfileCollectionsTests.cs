/*
 * Drives the game through the host's command line to check what the profile carries across
 * restarts: sign-in state, progress made offline, older save formats, the nickname and the online
 * menu choices. It also checks the ad crate's analytics event and the driver card. Each test calls
 * Game.Start on the shared dataPath and sends commands whose output Cmd checks for an "error:"
 * marker. It then reads live singletons such as UI_Garage_controller.instance, or the saved
 * ObscuredPrefs. Restart quits, starts again and reopens the online menu, so later steps can
 * address winMPv2 directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The sign-in buttons, an offline start, the nickname and the online choices kept across starts, the ad
/// crate's event and the driver card, through the host's menu.</summary>
public class ProfileCollectionsTests : GameTest {
	static UI_Garage_controller Ui { get { return UI_Garage_controller.instance; } }
	static CarInfo Buggy { get { return PlayerInfo.GetCarProgress("Buggy"); } }

	static void Cmd(string line) {
		Assert.DoesNotContain("error:", Game.Command(line));
	}

	/// <summary>Taps the first spawned list item of that type that matches.</summary>
	static void Click<T>(Func<T, bool> which) where T : Component {
		// Takes the first live component of type T that passes the filter, then finds its place
		// among the same-named objects in EngineHost.AllGameObjects to build the host's 1-based
		// "name#n" address. For example, the third of three objects with the same name is
		// addressed as "#3". First throws when nothing matches.
		GameObject go = UnityEngine.Object.FindObjectsOfType<T>().First(which).gameObject;
		GameObject[] same = EngineHost.AllGameObjects.Where(g => g.name == go.name).ToArray();
		Cmd("call " + go.name + "#" + (Array.IndexOf(same, go) + 1) + " " + typeof(T).Name + ".Click");
	}

	/// <summary>
	/// Quitting and starting on the same dataPath is a fresh launch over the saved data. The final
	/// call opens the online menu because tests click winMPv2 buttons right after a restart.
	/// </summary>
	void Restart() {
		Application.Quit();
		Game.Start(dataPath);
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
	}

	/// <summary>
	/// The header shows exactly one of the two buttons, so both are checked against the expected
	/// state.
	/// </summary>
	void AssertSignedIn(bool signedIn) {
		Assert.Equal(signedIn, Ui.btnSignOut.activeSelf);
		Assert.Equal(!signedIn, Ui.btnSignIn.activeSelf);
	}

	[Fact]
	public void HeaderShowsSignOutWhileSignedInAndSignInAfter_GoogleAndGuest() {
		Game.Start(dataPath);
		AssertSignedIn(true);
		Cmd("call Garage UI_Garage_controller.SignOut");
		AssertSignedIn(false);

		// Signs in again as a guest. The one-second wait lets the login finish before the header
		// is checked.
		Cmd("call LoginGPS LoginGPS.LoginPass");
		Game.Wait(1f);
		AssertSignedIn(true);
		Cmd("call Garage UI_Garage_controller.SignOut");
		AssertSignedIn(false);
	}

	/// <summary>Menu → Forest road → Play.</summary>
	internal static void PlayForestRoad() {
		// The levels window is switched on first so the area and location items exist. "#1" picks
		// the first location, and the wait covers the scene load.
		Cmd("call winLevels GameObject.SetActive true");
		Cmd("call UI_Locations_AreaItem(Clone) UI_Locations_AreaItem.Click_Play");
		Cmd("call UI_Locations_LocationItem(Clone)#1 UI_Locations_LocationItem.Click");
		Cmd("call winLevels UI_Locations.Click_Play");
		Game.Wait(1f);
	}

	/// <summary>Forest road played to its finish and back to the menu.</summary>
	static void RaceAndBack() {
		PlayForestRoad();
		// The car touching Finish ends the race, and the Menu call goes back to the garage scene.
		Cmd("trigger Finish Jeep(Clone)");
		Cmd("call UI UI_Controller.Menu");
		Game.Wait(1f);
	}

	[Fact]
	public void AGuestBackFromARace_OpensTheOnlineMenu_ASignedOutPlayerIsAskedToSignIn() {
		Game.Start(dataPath);
		Cmd("call Garage UI_Garage_controller.SignOut");
		Cmd("call LoginGPS LoginGPS.LoginPass");
		Game.Wait(1f);
		// A signed-in guest keeps the session through a race: the online menu opens and no sign-in
		// prompt appears. After signing out, the same trip leaves the player signed out, and the
		// prompt shows instead of the menu.
		RaceAndBack();
		AssertSignedIn(true);
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
		Assert.True(Ui.winMPv2.activeSelf);
		Assert.False(Ui.winNeedLoginGPS.activeSelf);

		Cmd("call Garage UI_Garage_controller.SignOut");
		RaceAndBack();
		AssertSignedIn(false);
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
		Assert.False(Ui.winMPv2.activeSelf);
		Assert.True(Ui.winNeedLoginGPS.activeSelf);
	}

	[Fact]
	public void StartWithNoNetworkLoadsTheLocalProfile_ARaceRunThereIsKeptWhenBackOnline() {
		Game.Start(dataPath);
		PlayerInfo.SetCurrency(Currency.MoneySingle, true, 700);
		Application.Quit();
		// A new process starts with no save version in memory.
		DataForCloudSaveController.SaveVersion = 0;

		// With the second argument set, the test expects the profile to load from local storage:
		// isLoaded is true, and the 700 money and the full 10/10 fuel show.
		Game.Start(dataPath, true);
		Assert.True(PlayfabController.instance.isLoaded);
		Assert.Equal("700", Ui.moneyText.text);
		Assert.Equal("10/10", Ui.fuelText.text);
		PlayForestRoad();
		Assert.Equal("level_1", SceneManager.GetActiveScene().name);
		Cmd("trigger Finish Jeep(Clone)");
		Cmd("call UI UI_Controller.Menu");
		Game.Wait(1f);

		// The race spent one fuel while offline. A count of 9 after the next start shows that this
		// spend was kept.
		Restart();
		Assert.Equal(9, (int)FuelTicketController.instance.fuel_Single);
	}

	[Fact]
	public void OlderSavesLoad_ASevenFieldCarRecordAndACloudSingleBlockWithoutSpaces() {
		Game.Start(dataPath);
		// Writes a cloud single block in slash-separated form with no spaces, and a seven-field
		// local car record. After the restart, money 3000 and engine level 2 are expected to come
		// out of them.
		PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "single", "5/3000/1/1/0/0" } } }, null, null);
		ObscuredPrefs.SetString("Buggy", "Buggy 0 2 0 1 0 0");
		Game.Wait(1f);

		Restart();
		Assert.True(PlayfabController.instance.isLoaded);
		Assert.Equal("3000", Ui.moneyText.text);
		Assert.Equal(2, Buggy.engine);
	}

	[Fact]
	public void NicknameIsSavedWithoutSlashesAndTheNextStartLoadsIt() {
		Game.Start(dataPath);
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
		Cmd("call go_Avatar GameObject.SetActive true");
		// The slash in the typed name is expected to be dropped both in the saved pref and in the
		// name loaded on the next start.
		Cmd("set input_Username InputField.text Road/Hog");
		Cmd("call go_Avatar UIMP_Avatars.Click_ChangeUsername");
		Game.Wait(1f);
		Assert.Equal("RoadHog", ObscuredPrefs.GetString("username"));

		Restart();
		Assert.True(PlayfabController.instance.isLoaded);
		Assert.Equal("RoadHog", PlayerInfo.username);
	}

	[Fact]
	public void AdUpgradeFlagColourDriverAndAvatarChoicesAreKeptOnTheNextStart() {
		Game.Start(dataPath);
		// Gold, the Racer driver and the Wolf avatar are granted and uploaded first, so the
		// purchases and choices below are possible.
		PlayerInfo.SetCurrency(Currency.Gold, true, 15);
		PlayerInfo.AddDriver(AllData.Instance.GetDriver("Racer"));
		PlayerInfo.AddAvatar(AllData.Instance.GetAvatar("Wolf"), false);
		PlayfabController.instance.SaveDataToPlayfab();
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
		// Buys a nitro upgrade for an ad. The three-second wait lets the ad finish before the next
		// window opens.
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade Nitro");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Upgrade_AD");
		Game.Wait(3f);
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_OpenWindow");
		Click<UIMP_FlagBtn>(b => b.flagData.displayName == "Checkered");
		// The flag and the colour are each bought and then removed, so after the restart the car
		// has neither set, though both are owned.
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_Buy true");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_Del");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_OpenWindow");
		Click<UIMP_ColorBtn>(b => b.colorData.displayName == "Red");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_Buy true");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_Del");
		Cmd("call go_Drivers GameObject.SetActive true");
		Cmd("call go_Drivers UIMP_Driver.Click_Delete");
		Cmd("call go_Avatar GameObject.SetActive true");
		Click<UIMP_AvatarsItem>(i => i.avatarInfo != null && i.avatarInfo.avatarName == "Wolf");
		Game.Wait(1f);

		Restart();
		Assert.Equal(1, Buggy.nitro);
		Assert.Null(Buggy.flag_curr);
		Assert.Null(Buggy.color_curr);
		// In both lists the 1 marks the entry in use: Rookie after the driver was removed, and
		// Wolf after its item was clicked.
		Assert.Equal("Rookie,1 Racer,0", ObscuredPrefs.GetString("Drivers"));
		Assert.Equal("Fox,0 Wolf,1", ObscuredPrefs.GetString("Avatars"));
		// The second round sets the owned flag and colour and selects Racer, and the next start
		// must show all three.
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_OpenWindow");
		Click<UIMP_FlagBtn>(b => b.flagData.displayName == "Checkered");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Flag_Set");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_OpenWindow");
		Click<UIMP_ColorBtn>(b => b.colorData.displayName == "Red");
		Cmd("call winMPv2 UIMP_MainMenu.Click_Color_Set");
		Cmd("call go_Drivers GameObject.SetActive true");
		Click<UIMP_DriverItem>(i => i.driverData.displayName == "Racer");
		Cmd("call go_Drivers UIMP_Driver.Click_Select");
		Game.Wait(1f);

		Restart();
		Assert.Equal("Checkered", Buggy.flag_curr.displayName);
		Assert.Equal("Red", Buggy.color_curr.displayName);
		Assert.Equal("Rookie,0 Racer,1", ObscuredPrefs.GetString("Drivers"));
	}

	[Fact]
	public void FreeCrateForAnAdIsLoggedAsAnAdCrate() {
		Game.Start(dataPath);
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
		Cmd("call go_Crates GameObject.SetActive true");
		Click<UIMP_CrateListItem>(i => i.crateData.crateName == "Small");
		// Console output is redirected to capture the analytics line. It is restored in finally,
		// so a failing call cannot leave it captured.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			Cmd("call go_Crates UIMP_Crates.Click_GetAD");
			Game.Wait(3f);
		} finally { Console.SetOut(console); }
		Assert.Contains("[Amplitude] event MP {Crate=buy Small ads}", log.ToString());
	}

	[Fact]
	public void DriverCardShowsItsChangesAsPercentages() {
		Game.Start(dataPath);
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
		Cmd("call go_Drivers GameObject.SetActive true");
		UIMP_Driver card = UIMP_Driver.instance;
		// Selecting Ace fills the card. The four texts are the engine, speed, nitro and reward
		// changes, each shown as a percentage.
		Click<UIMP_DriverItem>(i => i.driverData.displayName == "Ace");
		Assert.Equal(new[] { "+10%", "+10%", "+10%", "+20%" }, new[] { card.txt_ChangeEngine.text, card.txt_ChangeSpeed.text, card.txt_ChangeNitro.text, card.txt_ChangeReward.text });
	}
}
