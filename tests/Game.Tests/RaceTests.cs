/*
 * Plays single-player tracks end to end through the host. Prefs unlock the Forest's third track,
 * and commands open it from the menu. The car is moved by setting its position, and contacts are
 * sent as trigger or collide commands. Assertions read UI_Controller.instance widgets during a run
 * and saved ObscuredPrefs after returning to the menu. Run fails a test on any output containing
 * "error".
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Single-player tracks played through the host: chosen in the menu, driven by contacts, left to the menu.</summary>
public class RaceTests : GameTest {
	static string Run(string line) {
		string output = Host.Game.Command(line);
		Assert.DoesNotContain("error", output);
		return output;
	}

	/// <summary>Forest's first two tracks finished before, so its third ("Mud pit", level_3: collect 3 keys, finish
	/// under 100 s for the Truck) is open; menu → Forest → the track → Play.</summary>
	void PlayMudPit() {
		// Both earlier locations are stored as done so the third one is open. Save flushes them
		// before the start reads them.
		ObscuredPrefs.SetString("Locations", "Location_1_1,False,True,50,Jeep Location_1_2,False,True,80,Jeep");
		ObscuredPrefs.Save();
		Host.Game.Start(dataPath);
		Run("call winLevels GameObject.SetActive true");
		Run("call UI_Locations_AreaItem(Clone) UI_Locations_AreaItem.Click_Play");
		// "#3" picks the third location item, and the wait covers loading level_3.
		Run("call UI_Locations_LocationItem(Clone)#3 UI_Locations_LocationItem.Click");
		Run("call winLevels UI_Locations.Click_Play");
		Host.Game.Wait(1.5f);
	}

	static Vector3 Car { get { return RCC_CarControllerV3.instance.transform.position; } }

	/// <summary>The car driven to x along the track.</summary>
	static void Drive(float x) {
		// Moves the car by setting its position instead of driving it. The short wait lets the
		// game see the new position.
		RCC_CarControllerV3.instance.transform.position = new Vector3(x, 1f, 0f);
		Host.Game.Wait(0.05f);
	}

	/// <summary>Closes the quest's start window (starts the timer), picks up the first <paramref name="keys"/> keys,
	/// passes CheckPoint_1 and crosses the finish at x 400.</summary>
	static void DriveToFinish(int keys) {
		// Continue closes the quest window and starts its timer. Switching the window off keeps it
		// out of the way of the later steps.
		Run("call win_Quest UI_Quest.Click_Continue");
		Run("call win_Quest GameObject.SetActive false");
		for (int i = 1; i <= keys; i++)
			Run("trigger Key_" + i + " Jeep(Clone)");
		Drive(100f);
		Run("trigger CheckPoint_1 Jeep(Clone)");
		Drive(400f);
		Run("trigger Finish Jeep(Clone)");
	}

	[Fact]
	public void FinishingATrack_ShowsTheResult_CreditsItOnceOnMenu_AndSavesItFinished() {
		PlayMudPit();
		int exp = ObscuredPrefs.GetInt("exp");
		Assert.Equal("level_3", SceneManager.GetActiveScene().name);
		Assert.Equal(new Vector3(0f, 1f, 0f), Car);
		Assert.Equal("0/3", UI_Controller.instance.txt_keys.text);

		DriveToFinish(3);
		UI_Controller ui = UI_Controller.instance;
		Assert.True(ui.win_finish.activeSelf);
		Assert.True(ui.win_BestTime.activeSelf);
		Assert.Equal("Finish!", ui.whyEnd[0].text);
		// The 400 m comes from the finish at x 400 and is also the new record. The race pays 400
		// money and 150 exp.
		Assert.Equal("400 m.", ui.curResult.text);
		Assert.Equal("400 m.", ui.curRecord.text);
		Assert.Equal("400", ui.reward.text);
		Assert.Equal("150", ui.rewardExp.text);
		// After four seconds the finish window gives way to the result screen.
		Host.Game.Wait(4f);
		Assert.True(ui.result.activeSelf);
		Assert.False(ui.win_finish.activeSelf);

		Run("call UI UI_Controller.Menu");
		Host.Game.Wait(1f);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		// Money and exp are credited on returning to the menu, and 400 money shows the run was
		// credited once.
		Assert.Equal(400, ObscuredPrefs.GetInt("money"));
		Assert.Equal(exp + 150, ObscuredPrefs.GetInt("exp"));
		Assert.Equal("400", UI_Garage_controller.instance.moneyText.text);
		Assert.Equal(400, ObscuredPrefs.GetInt("record"));
		// The clean finish counts toward the level's end task, the location is saved as finished,
		// and the Truck is unlocked.
		Assert.Equal(1, ObscuredPrefs.GetInt("level_3EndTaskprogress"));
		Assert.Contains("Location_1_3,False,True,", ObscuredPrefs.GetString("Locations"));
		Assert.True(ObscuredPrefs.GetBool("Truck", false));
	}

	[Fact]
	public void LastCP_BringsTheCarBackAfterTheRewardedAd_OrAtOnceWithAdsDisabled() {
		PlayMudPit();
		Drive(250f);
		Run("trigger Fall Jeep(Clone)");
		// No checkpoint was passed, so LastCP returns the car to the start at x 0. The car stays
		// at x 250 until the rewarded ad has played.
		Run("call UI UI_Controller.LastCP");
		Assert.Equal(new Vector3(250f, 1f, 0f), Car);
		Assert.Contains("[UnityAds] show rewardedVideo", TrackRewardsTests.Logged(() => Host.Game.Wait(2.5f)));
		Assert.Equal(new Vector3(0f, 1f, 0f), Car);

		// With ads disabled, the same call moves the car back at once.
		ObscuredPrefs.SetBool("DisableAds", true);
		Drive(250f);
		Run("trigger Fall Jeep(Clone)");
		Run("call UI UI_Controller.LastCP");
		Assert.Equal(new Vector3(0f, 1f, 0f), Car);
	}

	[Fact]
	public void Fall_EndsTheRunAsACrash_LastCPAndRestartPutTheCarBack() {
		PlayMudPit();
		Drive(100f);
		Run("trigger CheckPoint_1 Jeep(Clone)");
		Drive(250f);
		Run("trigger Fall Jeep(Clone)");
		UI_Controller ui = UI_Controller.instance;
		Assert.True(ui.result.activeSelf);
		Assert.False(ui.HUD.activeSelf);
		Assert.Equal("You crashed", ui.whyEnd[0].text);
		Assert.Equal("250 m.", ui.curResult.text);

		// After the ad wait, the car is back at CheckPoint_1 at x 100, the HUD returns and the
		// result hides.
		Run("call UI UI_Controller.LastCP");
		Host.Game.Wait(2.5f);
		Assert.Equal(new Vector3(100f, 1f, 0f), Car);
		Assert.True(ui.HUD.activeSelf);
		Assert.False(ui.result.activeSelf);

		// A finish after a crash does not count as a clean one.
		Drive(400f);
		Run("trigger Finish Jeep(Clone)");
		Assert.Equal(0, ObscuredPrefs.GetInt("level_3EndTaskprogress"));

		// Restart puts the car at the start and clears the crash, so a finish now counts toward
		// the task.
		Run("call UI UI_Controller.Restart");
		Assert.Equal(new Vector3(0f, 1f, 0f), Car);
		Assert.False(ui.result.activeSelf);
		Drive(400f);
		Run("trigger Finish Jeep(Clone)");
		Assert.Equal(1, ObscuredPrefs.GetInt("level_3EndTaskprogress"));
	}

	[Fact]
	public void AKeyMissed_FailsTheQuest_WithoutItsReward() {
		PlayMudPit();
		// Only two of the three keys are picked up, so the quest fails and the reward is 0.
		DriveToFinish(2);
		Assert.Equal("2/3", UI_Controller.instance.txt_keys.text);
		Assert.Equal("0", UI_Controller.instance.reward.text);
		UI_Quest quest = UI_Controller.instance.win_Quest.GetComponent<UI_Quest>();
		Assert.True(quest.go_Failed.activeSelf);
		Assert.Equal("Collect 3 keys", quest.txt_desc.text);
	}

	[Fact]
	public void AFinishWithNoTrackChosen_StillOpensTheMedals() {
		// A new profile: one second after the menu the tutorial's first map loads, no track chosen for it.
		File.Delete(Path.Combine(dataPath, "PlayerPrefs.txt"));
		Host.Game.Start(dataPath);
		Host.Game.Wait(4f);   // the tricks count 3 s after the car starts
		Assert.Equal("level_1", SceneManager.GetActiveScene().name);
		// Ten crate hits are sent before the finish, and the finish must still open the medals
		// window.
		for (int i = 1; i <= 10; i++)
			Run("collide Crate_" + i + " Jeep(Clone)");
		Host.Game.Wait(2f);
		Run("trigger Finish Jeep(Clone)");
		Assert.True(UI_Controller.instance.win_Medals.activeSelf);
	}

	[Fact]
	public void ACloudAreaListWithAnAreaUnknownHere_LoadsTheKnownAreas() {
		Host.Game.Start(dataPath);
		PlayfabController.instance.SaveDataToPlayfab();
		Host.Game.Wait(1f);
		Application.Quit();
		string areas = ObscuredPrefs.GetString("Areas"), accounts = Path.Combine(dataPath, "PlayFab", "accounts.json");
		// Inserts an unknown " Area_3,True" entry right after the saved area list in the PlayFab
		// accounts file. The Contains check confirms the text was found and replaced.
		File.WriteAllText(accounts, File.ReadAllText(accounts).Replace(areas + "/", areas + " Area_3,True/"));
		Assert.Contains("Area_3", File.ReadAllText(accounts));

		Host.Game.Start(dataPath);
		// On the next start the local area list stays unchanged, and only the two known areas are
		// listed.
		Assert.Equal(areas, ObscuredPrefs.GetString("Areas"));
		Run("call winLevels GameObject.SetActive true");
		Assert.Equal(2, Object.FindObjectsOfType<UI_Locations_AreaItem>().Length);
	}
}
