/*
 * Checks LevelController's record and result-saving rules on a minimal scene. Load installs a
 * SceneBuilder that creates only the objects those rules use, loads "Track_A", and runs two frames
 * so the new components have started before the instance is returned. Drive moves the spawned car
 * along x, which these tests treat as distance travelled from resp, then runs a frame so the
 * controller sees the new position.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>LevelController's result rules: records, once-only credit of a run.</summary>
public class LevelControllerTests : GameTest {
	UI_Controller ui;

	/// <summary>Loads a bare race map "Track_A": the car list, fuel tickets, the result texts and LevelController.</summary>
	LevelController Load(System.Action more = null) {
		// The builder runs when Track_A loads. ui is assigned inside it, so tests reach the result
		// texts through this field. The optional action adds more objects in the same build.
		EngineHost.SceneBuilder = name => {
			GameObject prefab = EngineHost.Prefab(new GameObject("Jeep"));
			new GameObject("CarsList").AddComponent<CarsList>().cars = new[] { prefab };
			new GameObject("Fuel").AddComponent<FuelTicketController>();
			ui = new GameObject("UI").AddComponent<UI_Controller>();
			ui.hudRec = MakeText("hudRec");
			ui.curResult = MakeText("curResult");
			ui.curRecord = MakeText("curRecord");
			ui.reward = MakeText("reward");
			ui.rewardExp = MakeText("rewardExp");
			ui.HUD = new GameObject("HUD");
			ui.result = new GameObject("result");
			ui.win_Roulette = new GameObject("win_Roulette");
			// An empty array, so there are no window animations to play.
			ui.winAnim = new EMOpenCloseMotion[0];
			new GameObject("Level").AddComponent<LevelController>().resp = new GameObject("resp").transform;
			if (more != null) more();
		};
		SceneManager.LoadScene("Track_A");
		EngineHost.RunFrame(0.02f);
		EngineHost.RunFrame(0.02f);
		return LevelController.instance;
	}

	static Text MakeText(string name) { return new GameObject(name).AddComponent<Text>(); }

	/// <summary>Puts the spawned car x metres from resp and lets a frame pass.</summary>
	static void Drive(float x) {
		// Single fails unless exactly one spawned car clone exists.
		EngineHost.AllGameObjects.Single(go => go.name == "Jeep(Clone)").transform.position = new Vector3(x, 0f, 0f);
		EngineHost.RunFrame(0.02f);
	}

	[Fact]
	public void Record_IsKeptOnlyWhenBeaten_OnTheMapAndOverall() {
		// The overall record of 300 is set before loading. A 100 m run sets the map record to 100
		// but leaves the overall 300.
		ObscuredPrefs.SetInt("record", 300);
		LevelController level = Load();

		Drive(100f);
		level.CheckRecord();
		Assert.Equal(100, ObscuredPrefs.GetInt("recordTrack_A", 0));
		Assert.Equal(300, ObscuredPrefs.GetInt("record", 0));
		Assert.Equal("100 m.", ui.curRecord.text);

		// Restart plus a frame begins a new run. 50 m shows as the result but does not replace the
		// 100 m map record.
		ui.Restart();
		EngineHost.RunFrame(0.02f);
		Drive(50f);
		level.CheckRecord();
		Assert.Equal("50 m.", ui.curResult.text);
		Assert.Equal(100, ObscuredPrefs.GetInt("recordTrack_A", 0));

		ui.Restart();
		EngineHost.RunFrame(0.02f);
		// 400 m beats both the map's 100 and the overall 300, so both records become 400.
		Drive(400f);
		level.CheckRecord();
		Assert.Equal(400, ObscuredPrefs.GetInt("recordTrack_A", 0));
		Assert.Equal(400, ObscuredPrefs.GetInt("record", 0));
	}

	[Fact]
	public void Keys_StartedAfterTheirController_AreAllCountedForTheQuest() {
		LevelController level = Load(() => {
			ui.go_keys = new GameObject("go_keys");
			ui.txt_keys = MakeText("txt_keys");
			new GameObject("KeyController").AddComponent<KeyController>();
			new GameObject("Key_1").AddComponent<KeyObj>();
			new GameObject("Key_2").AddComponent<KeyObj>();
		});
		// 60 frames at 0.02 s give the keys time to start after their controller. One AddKey then
		// shows 1 of 2, so both keys were counted.
		for (int i = 0; i < 60; i++)
			EngineHost.RunFrame(0.02f);

		KeyController.instance.AddKey();
		Assert.Equal("1/2", ui.txt_keys.text);
		Assert.False(level.isFinishQuest);
	}

	[Fact]
	public void SaveResult_CreditsARunOnce_AndTheNextRunAfterRestart() {
		ObscuredPrefs.SetInt("money", 1000);
		ObscuredPrefs.SetInt("exp", 50);
		LevelController level = Load();
		level.reward = 100;
		level.exp = 20;
		Drive(70f);

		// Two SaveResult calls and Restart's extra save credit the run once: money 1000 + 100 =
		// 1100, exp 50 + 20 = 70, sumDist 70 from the 70 m drive. Restart also resets reward to 0.
		level.SaveResult();
		level.SaveResult();
		ui.Restart();   // saves the run once more, then starts the next one
		Assert.Equal(1100, ObscuredPrefs.GetInt("money"));
		Assert.Equal(70, ObscuredPrefs.GetInt("exp"));
		Assert.Equal(70, ObscuredPrefs.GetInt("sumDist"));
		Assert.Equal(0, level.reward);

		// The next run is credited normally, again once: 1100 + 30 = 1130, 70 + 5 = 75, 70 + 20 =
		// 90.
		EngineHost.RunFrame(0.02f);
		level.reward = 30;
		level.exp = 5;
		Drive(20f);
		level.SaveResult();
		level.SaveResult();
		Assert.Equal(1130, ObscuredPrefs.GetInt("money"));
		Assert.Equal(75, ObscuredPrefs.GetInt("exp"));
		Assert.Equal(90, ObscuredPrefs.GetInt("sumDist"));
	}
}
