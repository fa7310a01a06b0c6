/*
 * Checks the daily reward, the fuel refill timer, daily tasks, the loot box after a race and the
 * medals, all through the host. Restart quits, lets a callback rewrite saved prefs to stand for
 * time away, flushes PlayerPrefs and starts again. Now supplies the Unix seconds for those
 * timestamps. Helpers put the upgrade task in slot 0, earn upgrades with ads and play the first
 * track, so each test reads only its own results.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Daily rewards, the fuel refill timer, daily tasks, the loot box after a race and the medals.</summary>
public class RewardsTests : GameTest
{
	static UI_Garage_controller Ui { get { return UI_Garage_controller.instance; } }

	static string Cmd(string line)
	{
		string printed = Game.Command(line);
		Assert.DoesNotContain("error:", printed);
		return printed;
	}

	/// <summary>Unix seconds on the game's clock (DailyRewards' now).</summary>
	static long Now() { return (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; }

	/// <summary>Quits, lets <paramref name="away"/> change the saved prefs (time passing), starts again.</summary>
	void Restart(Action away = null)
	{
		Application.Quit();
		if (away != null)
			away();
		// Save flushes the edits made by the callback, so the next start reads them.
		PlayerPrefs.Save();
		Game.Start(dataPath);
	}

	void ClaimDailyReward()
	{
		Cmd("call winDailyRewards UI_DR.Click_GetReward_Start");
		Cmd("call winDailyRewards UI_DR.Click_GetReward_Finish");
	}

	[Fact]
	public void DailyReward_PaysDayOneOnce_AndTheNextDayTheNext()
	{
		// The first start creates the profile, and the reward window is expected on the second
		// start.
		Game.Start(dataPath);
		Restart();
		Assert.True(Ui.winDailyRewards.activeSelf);

		ClaimDailyReward();

		// Day one pays 1000 money and moves the card to Day 2 with its button hidden. A restart on
		// the same day shows no window.
		Assert.Equal(1000, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal("Day 2", UI_DR.instance.txt_Day.text);
		Assert.False(UI_DR.instance.go_getRewardBtn.activeSelf);
		Restart();
		Assert.False(Ui.winDailyRewards.activeSelf);

		// A timestamp one minute in the past marks the next reward as due, and day two pays 5
		// online gold.
		Restart(() => ObscuredPrefs.SetLong("dailyRewardTimeStamp", Now() - 60));
		Assert.True(Ui.winDailyRewards.activeSelf);
		ClaimDailyReward();
		Assert.Equal(5, ObscuredPrefs.GetInt("MP_gold", 0));
	}

	/// <summary>Spends single and online fuel, then starts again with both refill times as <paramref name="due"/>
	/// seconds from now.</summary>
	void SpendFuelAndComeBack(long due, out int single, out int online)
	{
		Game.Start(dataPath);
		PlayerInfo.SetCurrency(Currency.FuelSingle, false, 5);
		// Five online clicks spend fuel. The counts are read after a second so the spend has
		// settled.
		for (int i = 0; i < 5; i++)
			Cmd("call Garage UI_Garage_controller.Click_MP");
		Game.Wait(1f);
		single = FuelTicketController.instance.fuel_Single;
		online = FuelTicketController.instance.fuel_MP;
		Restart(() =>
		{
			// A negative due means the refill is overdue, and a positive one means it is still
			// ahead.
			ObscuredPrefs.SetLong("fuelSingleTimestamp", Now() + due);
			ObscuredPrefs.SetLong("fuelTimestamp", Now() + due);
		});
	}

	[Fact]
	public void Fuel_RefillsForTheTimeAway()
	{
		int single, online;
		SpendFuelAndComeBack(-45 * 60, out single, out online);

		// 45 min overdue: the refill due then and one per 20 whole minutes since, +3 each.
		Assert.Equal(single + 3, (int)FuelTicketController.instance.fuel_Single);
		Assert.Equal(online + 3, (int)FuelTicketController.instance.fuel_MP);
		Assert.StartsWith((single + 3) + "/10 +1 (", Ui.fuelText.text);
	}

	[Fact]
	public void Fuel_RefillNotYetDue_KeepsCountingDownAfterAStart()
	{
		int single, online;
		// With the refill ten and a half minutes ahead, no fuel is added and both timers show 10
		// minutes left.
		SpendFuelAndComeBack(10 * 60 + 30, out single, out online);

		Assert.Equal(single, (int)FuelTicketController.instance.fuel_Single);
		Assert.Equal(online, (int)FuelTicketController.instance.fuel_MP);
		Assert.Contains("(10:", Ui.fuelText.text);
		Assert.Contains("(10:", Ui.mp_fuel.text);
	}

	static TaskController Tasks { get { return TaskController.instance; } }

	/// <summary>Swaps the upgrade task into slot 0, wherever the day's draw put it.</summary>
	internal static void UpgradeTaskInSlot0()
	{
		// Finds the upgrade task's index and hands slot 0's task to any of slots 1 to 4 that holds
		// it, then puts it in slot 0, so no task appears twice. For example, task3 = 7 and task0 =
		// 2 become task3 = 2 and task0 = 7.
		int index = Array.FindIndex(Tasks.taskList, t => t.name == "upgradeTask");
		for (int i = 1; i < 5; i++)
			if (ObscuredPrefs.GetInt("task" + i, 0) == index)
				ObscuredPrefs.SetInt("task" + i, ObscuredPrefs.GetInt("task0", 0));
		ObscuredPrefs.SetInt("task0", index);
	}

	/// <summary>Upgrades the car for rewarded ads until the upgrade task's goal is met; the tasks window opens again.</summary>
	static void UpgradeForAds(int times)
	{
		// Each ad upgrade waits 2.5 s for the ad to end. Switching the tasks window off and on
		// redraws its rows, and with 0 upgrades the helper only redraws.
		Cmd("call Garage UI_Garage_controller.OpenWinUpgrade speed");
		for (int i = 0; i < times; i++)
		{
			Cmd("call winUpgrade WinUpgradeController.BuyUpgradeAds");
			Game.Wait(2.5f);
		}
		Cmd("call winTasks GameObject.SetActive false");
		Cmd("call winTasks GameObject.SetActive true");
	}

	/// <summary>
	/// Reads whether the tasks badge for a claimable reward is shown.
	/// </summary>
	static bool Badge { get { return UnityEngine.Object.FindObjectOfType<StatusTasks>().canGetReward.activeSelf; } }

	[Fact]
	public void Task_CountsUpgrades_AndPaysItsRewardOnce()
	{
		Game.Start(dataPath);
		UpgradeTaskInSlot0();
		int goal = ObscuredPrefs.GetInt("upgradeTaskgoal", 0);
		int exp = ObscuredPrefs.GetInt("exp", 0);
		// One upgrade short of the goal, claiming pays nothing.
		UpgradeForAds(goal - 1);
		Cmd("call TaskController TaskController.GetReward 0");
		Assert.Equal(exp, ObscuredPrefs.GetInt("exp", 0));
		exp += ObscuredPrefs.GetInt("upgradeTaskreward", 0);

		// The last upgrade completes the task. The claim then pays its reward once and hides the
		// row's button, and after a redraw the badge is gone.
		UpgradeForAds(1);
		TaskUIController row = Tasks.taskItem[0];
		Assert.Equal(goal + "/" + goal, row.progressText.text);
		Assert.True(Badge);
		Cmd("call TaskController TaskController.GetReward 0");

		Assert.Equal(exp, ObscuredPrefs.GetInt("exp", 0));
		Assert.Equal("" + exp, Ui.expText.text);
		Assert.False(row.getReward.activeSelf);
		UpgradeForAds(0);
		Assert.False(Badge);
	}

	[Fact]
	public void Task_NextDay_IsDrawnAgain_AndCanBeClaimedAgain()
	{
		Game.Start(dataPath);
		UpgradeTaskInSlot0();
		UpgradeForAds(ObscuredPrefs.GetInt("upgradeTaskgoal", 0));
		Cmd("call TaskController TaskController.GetReward 0");

		// A stored day other than today forces a new draw. Day % 28 + 1 never equals Day: 28 gives
		// 1, and 5 gives 6.
		Restart(() => ObscuredPrefs.SetInt("taskDay", DateTime.Now.Day % 28 + 1));
		UpgradeTaskInSlot0();
		int goal = ObscuredPrefs.GetInt("upgradeTaskgoal", 0);
		int exp = ObscuredPrefs.GetInt("exp", 0);
		UpgradeForAds(goal);
		Assert.True(Tasks.taskItem[0].getReward.activeSelf);
		Cmd("call TaskController TaskController.GetReward 0");
		Assert.Equal(exp + ObscuredPrefs.GetInt("upgradeTaskreward", 0), ObscuredPrefs.GetInt("exp", 0));
	}

	/// <summary>Plays the first track: bumps into things <paramref name="hits"/> times, passes the checkpoints and
	/// finishes.</summary>
	void RaceToFinish(int hits)
	{
		Game.Start(dataPath);
		Cmd("call winLevels GameObject.SetActive true");
		Cmd("call UI_Locations_AreaItem(Clone) UI_Locations_AreaItem.Click_Play");
		// Plays the first location of the first area. The five-second waits cover the scene load
		// and the finish.
		Cmd("call winLevels UI_Locations.Click_Play");
		Game.Wait(5f);
		// Each collision of the car with Fuel_1 counts as one hit.
		for (int i = 0; i < hits; i++)
			Cmd("collide Jeep(Clone) Fuel_1");
		foreach (string checkpoint in new[] { "CheckPoint_1", "CheckPoint_2", "Finish" })
			Cmd("trigger " + checkpoint + " Jeep(Clone)");
		Game.Wait(5f);
	}

	[Fact]
	public void Medals_AfterTheRace_ShowTheFinishedOne_AndPayIt()
	{
		// Twenty hits complete only the Bumper medal, and the race pays 100 money and 50 exp.
		RaceToFinish(20);

		UI_Medals medals = UnityEngine.Object.FindObjectOfType<UI_Medals>();
		Assert.True(medals.gameObject.activeSelf);
		UI_Medals_Item bumper = medals.list_Medals.Find(m => m.txt_Name.text == "Bumper");
		Assert.True(bumper.go_Finished.activeSelf);
		Assert.Single(medals.list_Medals.FindAll(m => m.go_Finished.activeSelf));
		Assert.Equal("100", UI_Controller.instance.reward.text);
		Assert.Equal("50", UI_Controller.instance.rewardExp.text);
	}

	[Fact]
	public void Roulette_FirstBoxIsFree_AndSpinsToACar()
	{
		RaceToFinish(0);
		Cmd("call UI UI_Controller.MenuOrRoulete");
		UI_Roulette roulette = UI_Roulette.instance;
		Assert.True(roulette.gameObject.activeSelf);
		// The first box is free, so the ad button is hidden. The wait after Spin covers the scroll
		// tween.
		Assert.False(roulette.buttonAds.activeSelf);

		Cmd("call win_Roulette UI_Roulette.Click_OpenBox");
		Cmd("call win_Roulette UI_Roulette.Spin");
		Game.Wait(roulette.hScrollerTweenTime + 0.5f);

		// Item 45 is the prize: a car whose pref flag gets set. The first-box flag is cleared
		// after the spin.
		RouletteItem prize = RouletteController.instance.items[45];
		Assert.Equal("car", prize.property[0]);
		Assert.Equal(prize.desc, roulette.txt_Reward.text);
		Assert.True(ObscuredPrefs.GetBool(prize.property[1], false));
		Assert.False(ObscuredPrefs.GetBool("firtsLootBox", true));
	}

	[Fact]
	public void Roulette_LaterBox_OpensAfterTheAd_AndEveryTenthIsACarBox()
	{
		RaceToFinish(0);
		ObscuredPrefs.SetBool("firtsLootBox", false);
		// A stored count of 9 makes this the tenth box. It opens only after the ad, the count
		// wraps to 0, and the draw lands on car item 45.
		ObscuredPrefs.SetInt("currentBox", 9);
		Cmd("call UI UI_Controller.MenuOrRoulete");
		Cmd("call win_Roulette UI_Roulette.Click_OpenBox");
		Assert.False(UI_Roulette.instance.go_Roulette.activeSelf);

		Game.Wait(3f);
		Assert.True(UI_Roulette.instance.go_Roulette.activeSelf);
		Assert.Equal(0, ObscuredPrefs.GetInt("currentBox", -1));
		Assert.Equal(45, RouletteController.instance.randItemID);
		Assert.Equal("car", RouletteController.instance.items[45].property[0]);
	}
}
