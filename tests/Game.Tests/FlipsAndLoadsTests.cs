/*
 * These tests drive the game through Host.Game's text commands to check flip counting, the fragile
 * load's health and the barrel quest. Each test seeds ObscuredPrefs, starts the game on GameTest's
 * fresh data folder and clicks through the menu to a track. Airtime is faked by setting every
 * wheel collider's isGrounded. Flips are made by rotating the car frame by frame, while triggers
 * and collisions are fired directly. Results are read back from UI text, LevelController and saved
 * prefs.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

/// <summary>Flips in the air (Old bridge's quest, the Circus daily mode), the HP quest's fragile load and the push
/// quest's barrel, played through the host.</summary>
public class FlipsAndLoadsTests : GameTest {
	/// <summary>
	/// Any command output containing "error" fails the test at that step, so a broken path or
	/// member name stops it at once.
	/// </summary>
	static string Run(string line) {
		string output = Host.Game.Command(line);
		Assert.DoesNotContain("error", output);
		return output;
	}

	/// <summary>Menu → the area's n-th track → Play, with the given tracks bought or finished; then the quest's
	/// start window is closed.</summary>
	void PlayTrack(int area, int track, string locations) {
		// The prefs are saved before Start so the game starts with these areas and tracks already
		// present.
		ObscuredPrefs.SetString("Areas", "Area_1,True Area_2,True");
		ObscuredPrefs.SetString("Locations", locations);
		ObscuredPrefs.Save();
		Host.Game.Start(dataPath);
		Run("call winLevels GameObject.SetActive true");
		Run("call UI_Locations_AreaItem(Clone)#" + area + " UI_Locations_AreaItem.Click_Play");
		Run("call UI_Locations_LocationItem(Clone)#" + track + " UI_Locations_LocationItem.Click");
		Run("call winLevels UI_Locations.Click_Play");
		// The 1.5 s wait lets the track scene load before its quest window is clicked.
		Host.Game.Wait(1.5f);
		Run("call win_Quest UI_Quest.Click_Continue");
		Run("call win_Quest GameObject.SetActive false");
	}

	/// <summary>Every wheel of the car off (or back on) the ground.</summary>
	static void Air(string car, bool air) {
		// isGrounded is set to !air, so with air true all four wheels report being off the ground.
		foreach (string wheel in new[] { "FrontLeft", "FrontRight", "RearLeft", "RearRight" })
			Run("set \"" + car + "/Rotation/Wheel Colliders/" + wheel + "\" WheelCollider.isGrounded " + !air);
	}

	/// <summary>The car turned about its side axis by the given angles, one frame each.</summary>
	static void Turn(string car, params int[] angles) {
		foreach (int angle in angles) {
			// Only the side angle changes and y stays 90, so steps of 120 degrees make a full turn
			// in three frames: 120, 240, 0 is one flip. Each pose is held for 0.05 s so a frame
			// sees it.
			Run("set " + car + " Transform.eulerAngles " + angle + ",90,0");
			Host.Game.Wait(0.05f);
		}
	}

	[Fact]
	public void TwoFlipsInTheAir_CompleteOldBridgesQuest_AndPayIt() {
		PlayTrack(1, 2, "Location_1_1,False,True,50,Jeep");
		Host.Game.Wait(2f);
		Assert.Equal("0/2", UI_Controller.instance.txt_flips.text);

		Air("Jeep(Clone)", true);
		// Six steps make two full turns, which meets the quest's two flips.
		Turn("Jeep(Clone)", 120, 240, 0, 120, 240, 0);
		Assert.Equal("2/2", UI_Controller.instance.txt_flips.text);
		Run("set Jeep(Clone) Transform.position 400,1,0");
		Run("trigger Finish Jeep(Clone)");
		Assert.True(UI_Controller.instance.go_QuestFinished.activeSelf);
		Assert.Equal("300", UI_Controller.instance.reward.text);

		Host.Game.Wait(4f);
		Run("call UI UI_Controller.Menu");
		Assert.Equal(2, ObscuredPrefs.GetInt("trick_Flips"));
		// The check expects the 300 reward plus 100 for each of the 2 flips, and >= allows for
		// money from other sources.
		Assert.True(ObscuredPrefs.GetInt("money") >= 300 + 2 * 100);
	}

	[Fact]
	public void FlipsInACircusRun_ShowInItsResult() {
		// The timestamp is in Unix seconds, and dailyModeTimeStamp is set an hour past now.
		long now = (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		ObscuredPrefs.SetString("dailyModeCurr", "dm_circus");
		ObscuredPrefs.SetLong("dailyModeTimeStamp", now + 3600);
		ObscuredPrefs.Save();
		Host.Game.Start(dataPath);
		Run("call winDailyMode UI_DailyMode.Click_Play");
		Host.Game.Wait(1f);
		Run("call HUD UI_DailyMode_Game.Click_Play");
		Host.Game.Wait(3.5f);

		Air("Jeep(Clone)", true);
		// The second turn runs backward (240, 120, 0) and still counts, so the total is 2.
		Turn("Jeep(Clone)", 120, 240, 0, 240, 120, 0);
		Host.Game.Wait(0.05f);
		Assert.Equal("2", UI_DailyMode_Game.instance.txt_Salto.text);
		Run("trigger Finish Jeep(Clone)");
		Assert.Equal("2/10", UI_DailyModeResult.instance.txt_Progress.text);
	}

	[Fact]
	public void OnlyAFullTurnWithinOneJump_IsAFlip() {
		PlayTrack(1, 2, "Location_1_1,False,True,50,Jeep");
		Host.Game.Wait(2f);
		// On the ground no turn counts; half a turn, landing and the other half count neither.
		Turn("Jeep(Clone)", 120, 240, 0);
		Air("Jeep(Clone)", true);
		Turn("Jeep(Clone)", 90, 180);
		Air("Jeep(Clone)", false);
		Turn("Jeep(Clone)", 180);
		Air("Jeep(Clone)", true);
		Turn("Jeep(Clone)", 270, 0);
		Assert.Equal("0/2", UI_Controller.instance.txt_flips.text);
		// Turning back and forth in one jump adds nothing.
		Air("Jeep(Clone)", false);
		Air("Jeep(Clone)", true);
		Turn("Jeep(Clone)", 120, 0, 240, 0, 120, 0);
		Assert.Equal("0/2", UI_Controller.instance.txt_flips.text);
	}

	[Fact]
	public void TheHPLoad_PassesTheQuestOnlyWhileItHoldsUp() {
		PlayTrack(2, 3, "Location_2_1,True,True,50,Jeep Location_2_2,True,True,50,Jeep");
		Host.Game.Wait(1f);
		Run("collide Load Jeep(Clone) 60");
		// A collision of 60 leaves 0.4 of the bar.
		Assert.Equal(0.4f, UI_Controller.instance.img_hp.fillAmount, 3);
		Run("set Jeep(Clone) Transform.position 100,1,0");
		Run("trigger CheckPoint_1 Jeep(Clone)");
		Assert.True(LevelController.instance.isFinishQuest);

		Run("call UI UI_Controller.Restart");
		Host.Game.Wait(1f);
		Assert.False(LevelController.instance.isFinishQuest);
		// A collision of 120 exceeds the load's full health, so the checkpoint no longer finishes
		// the quest.
		Run("collide Load Jeep(Clone) 120");
		Run("trigger CheckPoint_1 Jeep(Clone)");
		Assert.False(LevelController.instance.isFinishQuest);
	}

	[Fact]
	public void ThePushQuest_IsDoneOnlyWhenTheBarrelReachesACheckpoint() {
		PlayTrack(2, 2, "Location_2_1,True,True,50,Jeep");
		Run("set Jeep(Clone) Transform.position 100,1,0");
		Run("trigger CheckPoint_1 Jeep(Clone)");
		// The car alone at the checkpoint does not finish the push quest.
		Assert.False(LevelController.instance.isFinishQuest);

		Run("set Barrel Transform.position 400,1,0");
		Run("trigger Finish Barrel");
		Run("set Jeep(Clone) Transform.position 400,1,0");
		Run("trigger Finish Jeep(Clone)");
		Assert.True(UI_Controller.instance.go_QuestFinished.activeSelf);
		Assert.Equal("600", UI_Controller.instance.reward.text);
	}
}
