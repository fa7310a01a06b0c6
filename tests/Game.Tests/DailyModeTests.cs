/*
 * Drives the daily-mode feature end to end through the host's command line. Each test may seed
 * saved prefs, then starts the game, taps menu and HUD buttons with "call", and fires triggers and
 * collisions. It then checks the active scene, the result panel's texts and the saved progress
 * string. Seed has to run before Host.Game.Start so the start reads the seeded state. PlayMode is
 * the shared path from the menu into driving, and Progress picks one mode's entry out of the
 * space-separated progress save.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Daily modes played through the host as a player would: menu panel, mode scene, result, reward.</summary>
public class DailyModeTests : GameTest {
	/// <summary>Saved daily-mode state before the start: the given mode is current and stays so for an hour.</summary>
	void Seed(string modeId, int tickets = 5, string progress = null) {
		// Unix seconds from the local clock. The saved timestamp is this plus 3600, so the seeded
		// mode is not yet due to rotate when the game starts.
		long now = (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		ObscuredPrefs.SetString("dailyModeCurr", modeId);
		ObscuredPrefs.SetLong("dailyModeTimeStamp", now + 3600);
		ObscuredPrefs.SetInt("dailyMode_tickets", tickets);
		// Written only when given, so a seed without progress leaves any saved progress entry as
		// it was.
		if (progress != null)
			ObscuredPrefs.SetString("dailyMode_progress", progress);
		// Flushed here because the game reads these prefs when Host.Game.Start runs afterwards.
		ObscuredPrefs.Save();
	}

	static string Run(string line) {
		string output = Host.Game.Command(line);
		// Any output containing "error" fails the test at once, so a wrong object or method name
		// stops the test at the step that used it.
		Assert.DoesNotContain("error", output);
		return output;
	}

	/// <summary>Menu → Play (a ticket) → mode scene with its welcome → Play spawns the car and sets the mode up.</summary>
	static void PlayMode() {
		Run("call winDailyMode UI_DailyMode.Click_Play");
		// The wait lets the mode scene load before its UI instance's welcome panel is checked.
		Host.Game.Wait(1f);
		Assert.True(UI_DailyMode_Game.instance.go_Welcome.activeSelf);
		Run("call HUD UI_DailyMode_Game.Click_Play");
		// This wait gives the car time to spawn. Later triggers name the spawned "(Clone)"
		// objects, so they depend on it.
		Host.Game.Wait(2.5f);
	}

	/// <summary>The mode's saved entry "Id,progress,received".</summary>
	static string Progress(string modeId = "dm_cargo") {
		// Each entry starts with the mode id and a comma. Matching on id plus comma keeps an id
		// from matching a longer id with the same start. Null means no entry for that mode.
		foreach (string entry in ObscuredPrefs.GetString("dailyMode_progress").Split(' '))
			if (entry.StartsWith(modeId + ","))
				return entry;
		return null;
	}

	[Fact]
	public void Finish_AddsDeliveredCargoOnce_AndBackToMenu() {
		Host.Game.Start(dataPath);
		PlayMode();
		// Starting without Seed still lands in the cargo mode, and the Play tap has spent one
		// ticket, leaving 4.
		Assert.Equal("daily_cargo", SceneManager.GetActiveScene().name);
		Assert.Equal(4, ObscuredPrefs.GetInt("dailyMode_tickets", 0));

		// One cargo is lost and then Finish fires twice. The expected 2 of 6 shows the remaining
		// two cargo are credited once and the repeated Finish adds nothing.
		Run("trigger CargoLimit Cargo_1");
		Run("trigger Finish Truck_Cargo(Clone)");
		Run("trigger Finish Truck_Cargo(Clone)");
		Assert.Equal("dm_cargo,2,False", Progress());
		Assert.Equal("2/6", UI_DailyModeResult.instance.txt_Progress.text);
		Assert.Equal("Finish!", UI_DailyModeResult.instance.txt_Reason.text);

		Run("call Result UI_DailyModeResult.Click_LoadMenu");
		Host.Game.Wait(1f);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LosingEveryCargo_EndsTheRunWithNothing() {
		Host.Game.Start(dataPath);
		PlayMode();
		// All three cargo are dropped past the limit. With none left the run ends by itself, with
		// no Finish, and nothing is credited.
		for (int i = 1; i <= 3; i++)
			Run("trigger CargoLimit Cargo_" + i);
		Host.Game.Wait(0.1f);
		Assert.True(UI_DailyModeResult.instance.gameObject.activeSelf);
		Assert.Equal("Cargo lost", UI_DailyModeResult.instance.txt_Reason.text);
		Assert.Equal("dm_cargo,0,False", Progress());
	}

	[Fact]
	public void Crash_EndsTheRunWithNoProgress() {
		Seed("dm_survival");
		Host.Game.Start(dataPath);
		PlayMode();
		Assert.Equal("daily_survival", SceneManager.GetActiveScene().name);

		// A crash ends the survival run at once: progress 0 of 3, and the car's fuel is set to 0.
		Run("collide CrashObj_1 Tractor(Clone)");
		Assert.Equal("You crashed", UI_DailyModeResult.instance.txt_Reason.text);
		Assert.Equal("0/3", UI_DailyModeResult.instance.txt_Progress.text);
		Assert.Equal(0f, RCC_CarControllerV3.instance.fuel);
		Assert.Equal("dm_survival,0,False", Progress("dm_survival"));
	}

	[Fact]
	public void FullProgress_ClaimsTheReward() {
		// The seed starts the cargo mode at full progress of 6 with the reward not yet taken.
		// GetReward flips the entry's last field to True and brings the Pickup car's crafts to 2.
		Seed("dm_cargo", 5, "dm_cargo,6,False");
		Host.Game.Start(dataPath);
		Run("call winDailyMode UI_DailyMode.Click_GetReward");
		Assert.Equal("dm_cargo,6,True", Progress());
		Assert.Equal(2, PlayerInfo.GetCarProgress("Pickup", false).crafts);
	}

	[Fact]
	public void NewDay_RotatesTheMode_AndClearsTheOutgoingReward() {
		Seed("dm_cargo", 0, "dm_cargo,6,True");
		// A timestamp of 1 is long past, so this start rotates to another mode and resets the
		// outgoing entry to 0 progress, not received.
		ObscuredPrefs.SetLong("dailyModeTimeStamp", 1);
		ObscuredPrefs.Save();
		Host.Game.Start(dataPath);
		Host.Game.Wait(1f);
		Assert.Equal("dm_cargo,0,False", Progress());
		Assert.NotEqual("dm_cargo", ObscuredPrefs.GetString("dailyModeCurr"));
	}

	[Fact]
	public void RemovedModeInTheSave_IsDropped_AndTheFirstModeIsPlayed() {
		// The saved current mode no longer exists. Its entry is removed from the save, and play
		// falls back to the cargo mode, whose progress of 1 is kept.
		Seed("dm_gone", 5, "dm_gone,2,False dm_cargo,1,False");
		Host.Game.Start(dataPath);
		Host.Game.Wait(1f);
		PlayMode();
		Assert.Equal("daily_cargo", SceneManager.GetActiveScene().name);
		Assert.Null(Progress("dm_gone"));
		Assert.Equal("dm_cargo,1,False", Progress());
	}

	[Fact]
	public void NoTicket_StaysInTheMenu() {
		Seed("dm_cargo", 0);
		Host.Game.Start(dataPath);
		Run("call winDailyMode UI_DailyMode.Click_Play");
		Host.Game.Wait(1f);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		// With no tickets the Play tap loads nothing. The -1 default makes a missing key fail this
		// check rather than pass as 0.
		Assert.Equal(0, ObscuredPrefs.GetInt("dailyMode_tickets", -1));
	}
}
