using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The online race played through the host: from the online menu, against the bot, to the result.</summary>
public class OnlineRaceTests : GameTest {
	static string Cmd(string line) { return Host.Game.Command(line); }

	static MP_Controller Mp { get { return MP_Controller.instance; } }

	/// <summary>Connects from the online menu; nobody joins, so after the 30 s wait the bot comes (drawn from
	/// botCars if given, else from every car) and the 10 s countdown runs.</summary>
	internal static void StartRace(string dataPath, params string[] botCars) {
		// The next online refill is an hour away, so the race's fuel count holds still.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetLong("fuelTimestamp", (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds + 3600);
		PlayerPrefs.Save();
		Host.Game.Start(dataPath);
		if (botCars.Length > 0)
			AllData.Instance.Cars = botCars.Select(AllData.Instance.GetCar).ToArray();
		Cmd("call Garage UI_Garage_controller.Click_MP_MainMenu");
		Cmd("call go_GameModes UIMP_ModesGame.Click_Connect");
		Host.Game.Wait(2f);
		Assert.Equal(Host.MenuScene.OnlineMap, SceneManager.GetActiveScene().name);
		Assert.Equal(MP_State.WaitPlayer, Mp.state);
		Host.Game.Wait(30f);
		Assert.True(Mp.car_enemy_mp.isBot);
		Assert.Equal(MP_State.StartTimer, Mp.state);
		Host.Game.Wait(10.5f);
		Assert.Equal(MP_State.Game, Mp.state);
	}

	/// <summary>Our car as the README names it: the last "Buggy(Clone)", as the bot is spawned before it.</summary>
	internal const string MyCar = "Buggy(Clone)#-1";

	/// <summary>The bot: the first car of its name.</summary>
	internal static string Bot { get { return Mp.car_enemy.name; } }

	/// <summary>Passes the named car through the checkpoints.</summary>
	static void Drive(string car, params string[] checkpoints) {
		foreach (string checkpoint in checkpoints)
			Assert.StartsWith("trigger " + checkpoint, Cmd("trigger " + checkpoint + " " + car));
	}

	static void AssertResult(string place, int money, int gold) {
		Assert.Contains("txt_result_placeMy: \"" + place + "\"", Cmd("show go_result"));
		string prefs = Cmd("prefs MP_");
		Assert.Contains("MP_money = \"" + money + "\"", prefs);
		Assert.Contains("MP_gold = \"" + gold + "\"", prefs);
	}

	[Fact]
	public void WinningCreditsTheWinSavesItToPlayFabAndMenuLeavesTheRoom() {
		StartRace(dataPath, "Buggy");
		Assert.Equal("Buggy(Clone)", Bot);
		// The bot sends no car setup, and ours goes to the others only.
		Assert.True(string.IsNullOrEmpty(Mp.enemy_setupCar));

		Drive(MyCar, "Checkpoint_1", "Checkpoint_2", "Finish");

		Assert.Equal(MP_State.GameOver, Mp.state);
		AssertResult("1", 1000, 50);
		Host.Game.Wait(0.5f);
		string accounts = File.ReadAllText(Path.Combine(dataPath, "PlayFab", "accounts.json"));
		string[] mp = JsonDocument.Parse(accounts).RootElement[0].GetProperty("Data").GetProperty("mp").GetString().Split('/');
		Assert.Equal(new[] { "9", "1000", "50" }, mp.Skip(1).Take(3));

		Cmd("call MP_UI MP_UI.Click_Menu");
		Host.Game.Wait(1f);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void BotFinishingFirstEndsTheRaceAsALossAfterTheFinishTimer() {
		StartRace(dataPath);

		Drive(Bot, "Checkpoint_1", "Checkpoint_2", "Finish");
		Host.Game.Wait(19.5f);
		Assert.Equal(MP_State.Game, Mp.state);
		Host.Game.Wait(0.6f);

		Assert.Equal(MP_State.GameOver, Mp.state);
		AssertResult("2", 500, 10);
	}

	[Fact]
	public void FinishingAfterTheBotEndsTheRaceAtOnceAsALoss() {
		StartRace(dataPath);

		Drive(Bot, "Checkpoint_1", "Checkpoint_2", "Finish");
		Drive(MyCar, "Checkpoint_1", "Checkpoint_2", "Finish");

		Assert.Equal(MP_State.GameOver, Mp.state);
		AssertResult("2", 500, 10);
	}

	[Fact]
	public void DoubleRewardAdPaysTheDriversBonusOnceAgainHoweverOftenItIsPressed() {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Drivers", "Rookie,0 Racer,1");
		StartRace(dataPath);
		Drive(MyCar, "Checkpoint_1", "Checkpoint_2", "Finish");
		AssertResult("1", 1100, 55);

		Cmd("call MP_UI MP_UI.Click_AD");
		Cmd("call MP_UI MP_UI.Click_AD");
		Host.Game.Wait(3f);
		Assert.Contains("txt_result_rewardMoney: \"1100\"", Cmd("show go_result"));
		AssertResult("1", 2200, 110);
	}

	[Fact]
	public void ANewRaceOnTheSameControllerWaitsForItsBotAgainAndIsWonByFinishingFirst() {
		StartRace(dataPath, "Buggy");
		Drive(Bot, "Checkpoint_1", "Checkpoint_2", "Finish");
		Drive(MyCar, "Checkpoint_1", "Checkpoint_2", "Finish");
		AssertResult("2", 500, 10);

		// A new race (or an opponent leaving during the countdown) puts the kept controller back to waiting.
		Cmd("call MP_Controller MP_Controller.SetState WaitPlayer");
		Host.Game.Wait(1f);
		Assert.Equal(MP_State.WaitPlayer, Mp.state);
		Host.Game.Wait(30f);
		Assert.Equal(MP_State.StartTimer, Mp.state);
		Host.Game.Wait(10.5f);
		Drive(MyCar, "Checkpoint_1", "Checkpoint_2", "Finish");
		AssertResult("1", 1500, 60);
	}

	[Fact]
	public void WithoutOnlineFuelConnectStaysInTheMenu() {
		Host.Game.Start(dataPath);
		Cmd("set FuelTicketController FuelTicketController.fuel_MP 0");

		Cmd("call go_GameModes UIMP_ModesGame.Click_Connect");
		Host.Game.Wait(2f);

		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.False(PhotonNetwork.connected);
		Assert.Contains("alertFuel: active", Cmd("show alertFuel"));
	}
}
