using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The tutorial: entered from the menu on a profile that has not finished it, its two maps (level_1 from
/// the menu by itself, level_2 as Old bridge), a death in it, a restart and leaving it.</summary>
public class TutorialTests : GameTest {
	static TutorialController Tutorial { get { return TutorialController.instance; } }
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	static string Run(string line) {
		string output = Host.Game.Command(line);
		Assert.DoesNotContain("error", output);
		return output;
	}

	/// <summary>A start on a profile without the tutorial's marks, or with only the first map's.</summary>
	void StartFresh(bool firstMapDone = false) {
		File.Delete(Path.Combine(dataPath, "PlayerPrefs.txt"));
		if (firstMapDone)
			File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.txt"), "i\tlevel_1 tutorial\t1\n");
		Host.Game.Start(dataPath);
	}

	/// <summary>Menu → Forest → Old bridge (level_2) → Play.</summary>
	static void PlayOldBridge() {
		Run("call winLevels GameObject.SetActive true");
		Run("call UI_Locations_AreaItem(Clone) UI_Locations_AreaItem.Click_Play");
		Run("call UI_Locations_LocationItem(Clone)#2 UI_Locations_LocationItem.Click");
		Run("call winLevels UI_Locations.Click_Play");
		Host.Game.Wait(1.5f);
	}

	/// <summary>What the game logs while the action runs.</summary>
	static string Logged(System.Action action) {
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try { action(); } finally { System.Console.SetOut(console); }
		return log.ToString();
	}

	static void Pass(int from, int to) {
		for (int i = from; i <= to; i++)
			Run("trigger TutorialCheckpoint_" + i + " Jeep(Clone)");
	}

	[Fact]
	public void AFreshProfile_GoesFromTheMenuIntoTheTutorial_AndThroughBothMaps() {
		StartFresh();
		Assert.Equal("level_1", Scene);
		Assert.True(Tutorial.isTutorial);
		Assert.Equal(1, Tutorial.step);
		Assert.True(UI_Tutorial.instance.steps[0].activeSelf);
		// The tutorial's stabiliser on its car, slow motion at the jump.
		Assert.Equal("Jeep(Clone)", RCC_CarControllerV3.instance.name);
		Assert.NotNull(RCC_CarControllerV3.instance.GetComponent<VacuumBreather.ControlledObject>());
		Pass(1, 2);
		Host.Game.Wait(0.5f);
		Assert.True(Time.timeScale < 0.5f);
		Pass(3, 3);
		Host.Game.Wait(1f);
		Assert.Equal("menu", Scene);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt("level_1 tutorial"));

		// Forest road counted, so Old bridge is open; it goes on at step 5.
		PlayOldBridge();
		Assert.StartsWith("Location_1_1,False,True,", ObscuredPrefs.GetString("Locations"));
		Assert.Equal("level_2", Scene);
		Assert.Equal(5, Tutorial.step);
		Pass(1, 4);
		Host.Game.Wait(0.5f);
		Assert.True(UI_Controller.instance.btn_ExitSlowMo.activeSelf);
		Run("call UI UI_Controller.Click_ExitSlowMo");
		Host.Game.Wait(0.1f);   // released: the stabiliser is not put back
		Assert.True(Tutorial.ControlledObject == null);
		Pass(5, 5);
		Assert.Contains("[Facebook] app event fb_mobile_tutorial_completion", Logged(() => Pass(6, 6)));
		Assert.False(Tutorial.isTutorial);
		Assert.Equal(1, PlayerPrefs.GetInt("level_2 tutorial"));
		Assert.False(ObscuredPrefs.GetBool("isTutorial", true));
		Pass(7, 7);
		Assert.Equal(14, Tutorial.step);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AFallInTheSecondMap_ShowsTheDeathPanel_AndRestartReArmsItsSteps() {
		StartFresh(true);
		Host.Game.Wait(2f);
		Assert.Equal("menu", Scene);
		Assert.Equal(4, Tutorial.step);
		PlayOldBridge();
		Pass(1, 2);
		Assert.Equal(7, Tutorial.step);
		Run("call UI UI_Controller.Restart");
		Assert.Equal(5, Tutorial.step);
		// The triggers passed before count again.
		Pass(1, 4);
		Assert.Equal(10, Tutorial.step);

		// Held at step 10, it falls: back to the last jump point passed, the death panel, not the result.
		Run("trigger Fall Jeep(Clone)");
		UI_Controller ui = UI_Controller.instance;
		Assert.True(UI_Tutorial.instance.stepDead.activeSelf);
		Assert.False(ui.result.activeSelf);
		Assert.False(ui.btn_ExitSlowMo.activeSelf);
		Assert.Equal(8, Tutorial.step);
		Assert.Equal(new Vector3(90f, 1f, 0f), RCC_CarControllerV3.instance.transform.position);
		Run("call UI_Tutorial UI_Tutorial.Click");
		Assert.False(UI_Tutorial.instance.stepDead.activeSelf);
		Assert.Equal(9, Tutorial.step);   // after a death it waits for the next trigger
		Pass(5, 5);
		Assert.Equal(10, Tutorial.step);

		// Over again, a fall before its first trigger, then Restart: the second map's steps, not the first's.
		Run("call UI UI_Controller.Restart");
		Run("trigger Fall Jeep(Clone)");
		Assert.Equal(4, Tutorial.step);
		Run("call UI UI_Controller.Restart");
		Assert.Equal(5, Tutorial.step);
	}

	[Fact]
	public void EachFallInTheSecondMap_ShowsTheDeathPanel_AndBringsTheCarBack() {
		StartFresh(true);
		Host.Game.Wait(2f);
		PlayOldBridge();
		Pass(1, 1);
		for (int fall = 1; fall <= 3; fall++) {
			RCC_CarControllerV3.instance.transform.position = new Vector3(60f, -20f, 0f);
			Run("trigger Fall Jeep(Clone)");
			Assert.True(UI_Tutorial.instance.stepDead.activeSelf);
			Assert.False(UI_Controller.instance.result.activeSelf);
			Assert.NotEqual(-20f, RCC_CarControllerV3.instance.transform.position.y);
			Run("call UI_Tutorial UI_Tutorial.Click");
			Assert.False(UI_Tutorial.instance.stepDead.activeSelf);
		}
	}

	[Fact]
	public void LeavingTheTutorial_ThroughThePauseMenu_AndTheStartsAfter() {
		// Left from level_1: its part counts as done, and a later start stays in the menu at step 4.
		StartFresh();
		Run("call UI UI_Controller.Pause true");
		Run("call UI UI_Controller.Menu");
		Host.Game.Wait(2f);
		Assert.Equal("menu", Scene);
		Assert.Equal(1, PlayerPrefs.GetInt("level_1 tutorial"));
		Application.Quit();
		Host.Game.Start(dataPath);
		Host.Game.Wait(2f);
		Assert.Equal("menu", Scene);
		Assert.True(Tutorial.isTutorial);
		Assert.Equal(4, Tutorial.step);

		// Left from level_2: the tutorial is over; the next start stays in the menu and Old bridge loads level_2.
		PlayOldBridge();
		Run("call UI UI_Controller.Pause true");
		Run("call UI UI_Controller.Menu");
		Assert.False(Tutorial.isTutorial);
		Assert.Equal(1, PlayerPrefs.GetInt("level_2 tutorial"));
		Application.Quit();
		Host.Game.Start(dataPath);
		Host.Game.Wait(2f);
		Assert.Equal("menu", Scene);
		Assert.False(Tutorial.isTutorial);
		PlayOldBridge();
		Host.Game.Wait(2f);
		Assert.Equal("level_2", Scene);
		Assert.Equal(-1, Tutorial.step);
	}
}
