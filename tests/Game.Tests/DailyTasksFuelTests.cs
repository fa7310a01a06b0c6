/*
 * Exercises daily rewards, tasks and fuel through the host. Tests start the game, change saved
 * prefs between a quit and a fresh start so that time away can be set, then tap buttons with
 * "call" and check texts, instance fields and saved values. Restart quits, runs the given change,
 * saves, and starts again, so the next start reads the changed timestamps. Now returns Unix
 * seconds on the local clock, so timestamps written relative to it line up with the game's
 * daily-reward clock.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Daily rewards over a week, task rewards and the tasks window, fuel spending and refills while away.</summary>
public class DailyTasksFuelTests : GameTest
{
	static UI_Garage_controller Ui { get { return UI_Garage_controller.instance; } }
	static TaskController Tasks { get { return TaskController.instance; } }

	static void Cmd(string line)
	{
		// Fails the test on any output containing "error:", so a bad call stops the test at its
		// own step.
		Assert.DoesNotContain("error:", Game.Command(line));
	}

	/// <summary>Unix seconds on the game's clock (DailyRewards' now).</summary>
	static long Now() { return (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; }

	/// <summary>Quits, lets <paramref name="away"/> change the saved prefs (time passing), starts again.</summary>
	void Restart(Action away)
	{
		Application.Quit();
		// The change runs after the quit and before the save and Start, so the new start reads it.
		away();
		PlayerPrefs.Save();
		Game.Start(dataPath);
	}

	[Fact]
	public void DailyReward_EightDays_PayDaysOneToSeven_ThenDayOneAgain()
	{
		Game.Start(dataPath);
		// Eight restarts, each with the reward timestamp a minute in the past so a claim is due.
		// day % 7 + 1 yields days 1 to 7 and then 1 again: on the eighth pass day is 7, which
		// shows "Day 1".
		for (int day = 0; day < 8; day++)
		{
			Restart(() => ObscuredPrefs.SetLong("dailyRewardTimeStamp", Now() - 60));
			// An ad for online fuel saves the profile to the cloud before the claim.
			Cmd("call Garage UI_Garage_controller.Click_AD_Fuel");
			Game.Wait(3f);
			Assert.Equal("Day " + (day % 7 + 1), UI_DR.instance.txt_Day.text);
			Cmd("call winDailyRewards UI_DR.Click_GetReward_Start");
			Cmd("call winDailyRewards UI_DR.Click_GetReward_Finish");
		}
		// Money collected from all eight claims.
		Assert.Equal(2000, ObscuredPrefs.GetInt("money", 0));
	}

	/// <summary>
	/// Reuses RewardsTests' setup, which puts an upgrade task in slot 0.
	/// </summary>
	static void UpgradeTaskInSlot0() { RewardsTests.UpgradeTaskInSlot0(); }

	[Fact]
	public void Task_ExpReachingACarsPrice_OpensTheCarAtOnce()
	{
		Game.Start(dataPath);
		Restart(() =>
		{
			UpgradeTaskInSlot0();
			// Progress equals the goal, so the task is complete. Exp is set so that adding the
			// task's reward lands exactly on 5000.
			ObscuredPrefs.SetInt("upgradeTaskprogress", ObscuredPrefs.GetInt("upgradeTaskgoal", 0));
			ObscuredPrefs.SetInt("exp", 5000 - ObscuredPrefs.GetInt("upgradeTaskreward", 0));
		});
		Cmd("call winTasks GameObject.SetActive true");
		Cmd("call TaskController TaskController.GetReward 0");
		// Claiming the reward is enough: the next car already shows unlocked, with no restart in
		// between.
		Cmd("call GarageController GarageController.ChangeCar 1");

		Assert.Equal("Truck", Ui.carName.text);
		Assert.False(Ui.lockCar.activeSelf);
	}

	[Fact]
	public void Task_FinishedInTheMenu_ShowsAndPaysWhenTheWindowOpens()
	{
		Game.Start(dataPath);
		UpgradeTaskInSlot0();
		int goal = ObscuredPrefs.GetInt("upgradeTaskgoal", 0);
		// Expected exp after the claim, taken before any upgrades so the ad upgrades cannot shift
		// it.
		int exp = ObscuredPrefs.GetInt("exp", 0) + ObscuredPrefs.GetInt("upgradeTaskreward", 0);
		Cmd("call Garage UI_Garage_controller.OpenWinUpgrade speed");
		// One ad upgrade per step of the goal, each followed by a wait for the ad. The task
		// completes while the tasks window is closed.
		for (int i = 0; i < goal; i++)
		{
			Cmd("call winUpgrade WinUpgradeController.BuyUpgradeAds");
			Game.Wait(2.5f);
		}

		// Opening the window afterwards shows goal/goal, the reward button, and the status badge.
		Cmd("call winTasks GameObject.SetActive true");
		Assert.Equal(goal + "/" + goal, Tasks.taskItem[0].progressText.text);
		Assert.True(Tasks.taskItem[0].getReward.activeSelf);
		Assert.True(UnityEngine.Object.FindObjectOfType<StatusTasks>().canGetReward.activeSelf);
		Cmd("call TaskController TaskController.GetReward 0");
		Assert.Equal("" + exp, Ui.expText.text);
	}

	[Fact]
	public void Fuel_SpentFromAFullTank_StartsTheCountdown_ThatLaterSpendsKeep()
	{
		Game.Start(dataPath);
		Cmd("call winLevels GameObject.SetActive true");
		Cmd("call UI_Locations_AreaItem(Clone) UI_Locations_AreaItem.Click_Play");
		Cmd("call winLevels UI_Locations.Click_Play");
		Game.Wait(5f);
		Cmd("call UI UI_Controller.Menu");
		Game.Wait(3f);
		// Both pools show 9 of 10 with a refill countdown. The pattern accepts 20:00 or any 19:xx,
		// so a few seconds of elapsed time do not fail it.
		Assert.Matches(@"^9/10 \+1 \((20:00|19:\d\d)\)$", Ui.fuelText.text);

		Cmd("call Garage UI_Garage_controller.Click_MP");
		Game.Wait(1f);
		Assert.Matches(@"^9/10 \+1 \((20:00|19:\d\d)\)$", Ui.mp_fuel.text);
		// A second MP spend from 9 leaves timeStamp_MP unchanged, so only a spend from a full tank
		// starts the countdown.
		long due = FuelTicketController.instance.timeStamp_MP;
		Cmd("call Garage UI_Garage_controller.Click_MP");
		Assert.Equal(due, (long)FuelTicketController.instance.timeStamp_MP);
	}

	[Fact]
	public void Fuel_AdTappedTwiceBeforeItEnds_PaysOnce()
	{
		Game.Start(dataPath);
		PlayerInfo.SetCurrency(Currency.FuelSingle, false, 8);
		PlayerInfo.SetCurrency(Currency.Fuel, false, 8);
		// Each ad is tapped twice before its 3-second wait ends. Both pools are then checked at 5,
		// the result of a single payout per ad.
		foreach (string ad in new[] { "Click_AD_Fuel", "Click_AD_FuelSingle" })
		{
			Cmd("call Garage UI_Garage_controller." + ad);
			Cmd("call Garage UI_Garage_controller." + ad);
			Game.Wait(3f);
		}
		Assert.Equal(5, (int)FuelTicketController.instance.fuel_MP);
		Assert.Equal(5, (int)FuelTicketController.instance.fuel_Single);
	}

	[Fact]
	public void Fuel_RefillDueWhileAway_AddsOneBatchAtItsTime_AndOnePerWholePeriodSince()
	{
		Game.Start(dataPath);
		PlayerInfo.SetCurrency(Currency.FuelSingle, false, 8);
		// Eight MP taps spend the MP pool. The single pool has already been lowered by
		// SetCurrency, so both pools start the loop equal.
		for (int i = 0; i < 8; i++)
			Cmd("call Garage UI_Garage_controller.Click_MP");
		Game.Wait(1f);

		// Each pair is seconds past the saved due time and the expected count. After 30 s, one
		// batch at the due time gives 3. Then 3600 s adds 1 batch plus 3 whole 1200-second
		// periods, taking 3 to 7.
		foreach (int[] away in new[] { new[] { 30, 3 }, new[] { 3 * 20 * 60, 7 } })
		{
			Restart(() =>
			{
				ObscuredPrefs.SetLong("fuelSingleTimestamp", Now() - away[0]);
				ObscuredPrefs.SetLong("fuelTimestamp", Now() - away[0]);
			});
			Assert.Equal(away[1], (int)FuelTicketController.instance.fuel_Single);
			Assert.Equal(away[1], (int)FuelTicketController.instance.fuel_MP);
		}
	}
}
