/*
 * Drives the whole game through Game.Start and text commands ("call", "set", "trigger",
 * "collide"), then checks UI texts, car and camera positions and saved prefs. Play goes from the
 * menu to a track. Drive moves the car in 50 m steps so that per-frame code sees each stretch, and
 * Finish fires the checkpoints in order. Prefs written and saved before Game.Start shape the save
 * the game loads. Logged captures console output so a test can look for ad messages.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The race's rewards and maps: medals, the follow camera, the dirt skid, the doubled reward, level_4's
/// generated road, crates and coins, big wheels, a bought track's cars.</summary>
public class TrackRewardsTests : GameTest {
	/// <summary>
	/// Any command whose output contains "error" fails the test.
	/// </summary>
	static string Cmd(string line) {
		string output = Game.Command(line);
		Assert.DoesNotContain("error", output);
		return output;
	}

	static UI_Controller Ui { get { return UI_Controller.instance; } }
	static Transform Car { get { return RCC_CarControllerV3.instance.transform; } }

	/// <summary>Menu → the area's track → Play; waits till the car's tricks count (3 s after it starts).</summary>
	void Play(int area, int track) {
		Game.Start(dataPath);
		// The level window is activated first so that its area and track items can be clicked; the
		// "#" suffix picks which clone is meant.
		Cmd("call winLevels GameObject.SetActive true");
		Cmd("call UI_Locations_AreaItem(Clone)#" + area + " UI_Locations_AreaItem.Click_Play");
		Cmd("call UI_Locations_LocationItem(Clone)#" + track + " UI_Locations_LocationItem.Click");
		Cmd("call winLevels UI_Locations.Click_Play");
		// Four seconds covers the start delay with a second to spare.
		Game.Wait(4f);
	}

	/// <summary>Quarry (level_4) bought with its area.</summary>
	void PlayQuarry() {
		// Area_2 and Location_2_1 are saved as bought; the second flag of the location is False,
		// and the level_4 test expects it to read True after a finish.
		ObscuredPrefs.SetString("Areas", "Area_1,False Area_2,True");
		ObscuredPrefs.SetString("Locations", "Location_2_1,True,False,1000000");
		ObscuredPrefs.Save();
		Play(2, 1);
	}

	/// <summary>The car driven along the track to x, a frame every 50 m.</summary>
	static void Drive(float x) {
		// The loop stops only when at equals x exactly, so the last step snaps to x once it is
		// within 50 m; for example, going from 0 to 120 visits 50, 100 and 120, and Math.Sign also
		// lets it drive backwards.
		for (float at = Car.position.x; at != x; ) {
			at = Math.Abs(x - at) < 50f ? x : at + Math.Sign(x - at) * 50f;
			Car.position = new Vector3(at, 1f, 0f);
			Game.Wait(0.05f);
		}
	}

	static void Finish() {
		// CheckPoint_1, then CheckPoint_2, then Finish, in race order, ends the run.
		foreach (string checkpoint in new[] { "CheckPoint_1", "CheckPoint_2", "Finish" })
			Cmd("trigger " + checkpoint + " Jeep(Clone)");
	}

	static void Wheels(bool grounded, params string[] wheels) {
		foreach (string wheel in wheels)
			Cmd("set \"Jeep(Clone)/Rotation/Wheel Colliders/" + wheel + "\" WheelCollider.isGrounded " + grounded.ToString().ToLower());
	}

	/// <summary>
	/// Sorted by x, so [0] is the rearmost block and Last() the one furthest ahead.
	/// </summary>
	static GenerateBlock[] Blocks { get { return UnityEngine.Object.FindObjectsOfType<GenerateBlock>().OrderBy(b => b.transform.position.x).ToArray(); } }

	/// <summary>
	/// The console is restored in finally, even if the action throws.
	/// </summary>
	internal static string Logged(Action action) {
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); } finally { Console.SetOut(console); }
		return log.ToString();
	}

	[Fact]
	public void WheelieAndFlyer_PayTheirSum() {
		Play(1, 1);
		// The left wheels leave the ground for 11 s, then all four for 6 s; the run earns Wheelie
		// and Flyer, paying 400 gold and 200 exp.
		Wheels(false, "FrontLeft", "RearLeft");
		Game.Wait(11f);
		Wheels(false, "FrontRight", "RearRight");
		Game.Wait(6f);
		Wheels(true, "FrontLeft", "RearLeft", "FrontRight", "RearRight");
		Game.Wait(2f);
		Finish();

		UI_Medals medals = UnityEngine.Object.FindObjectOfType<UI_Medals>();
		Assert.Equal(new[] { "Wheelie", "Flyer" }, medals.list_Medals.Where(m => m.go_Finished.activeSelf).Select(m => m.txt_Name.text));
		Assert.Equal("400", Ui.reward.text);
		Assert.Equal("200", Ui.rewardExp.text);
	}

	[Fact]
	public void Camera_KeepsItsOffsetBehindTheCar_AtStartAndAfterLastCP() {
		Play(1, 1);
		Transform camera = CameraController.instance.transform;
		// At the start the camera sits at x+2, y 4, z -10 from a car at x 0.
		Assert.Equal(new Vector3(2f, 4f, -10f), camera.position);

		Drive(100f);
		Cmd("trigger CheckPoint_1 Jeep(Clone)");
		Drive(250f);
		Assert.Equal(new Vector3(252f, 4f, -10f), camera.position);
		// After the fall, LastCP puts the car back at x 100, where it passed CheckPoint_1, and the
		// camera keeps its offset at x 102.
		Cmd("trigger Fall Jeep(Clone)");
		Cmd("call UI UI_Controller.LastCP");
		Game.Wait(2.5f);
		Assert.Equal(new Vector3(100f, 1f, 0f), Car.position);
		Assert.Equal(new Vector3(102f, 4f, -10f), camera.position);
	}

	[Fact]
	public void DirtSkid_StaysBesideTheTrack_AndEasesBackWhenTheEngineSlows() {
		Play(1, 1);
		// The respawn is moved to z 10 so that a sideways slide shows up as a change in z.
		Cmd("set Respawn Transform.position 0,1,10");
		Cmd("call UI UI_Controller.Restart");
		Game.Wait(0.5f);
		Transform wheels = Car.Find("Rotation");
		foreach (RCC_WheelCollider wheel in RCC_CarControllerV3.instance.allWheelColliders)
			wheel.groundMaterial = new RCC_GroundMaterials.GroundMaterialFrictions { groundMaterial = CarPrefabs.Dirt };
		Cmd("set Jeep(Clone) RCC_CarControllerV3.engineRPM 5000");
		Game.Wait(2f);
		// The skid slides the car up to 2 m toward -z of the track at z 10 and turns its wheels.
		Assert.InRange(Car.position.z, 8f, 10f);
		Assert.True(Math.Abs(wheels.localRotation.w) < 0.99f);

		Cmd("set Jeep(Clone) RCC_CarControllerV3.engineRPM 1000");
		Game.Wait(5f);
		Assert.Equal(10f, Car.position.z, 1);
		Assert.True(Math.Abs(wheels.localRotation.w) > 0.9999f);
	}

	[Fact]
	public void X2_ShowsARewardedAd_ThenDoublesTheReward_Once() {
		Play(1, 1);
		int exp = ObscuredPrefs.GetInt("exp");
		for (int i = 0; i < 20; i++)
			Cmd("collide Jeep(Clone) Fuel_1");
		Game.Wait(2f);
		Finish();
		Game.Wait(4f);
		Assert.Equal("100", Ui.reward.text);

		Cmd("call UI UI_Controller.x2");
		// x2 does not change the reward at once; only after the rewarded ad is logged does it
		// double to 200, while the exp stays 100.
		Assert.Equal("100", Ui.reward.text);
		Assert.Contains("[UnityAds] show rewardedVideo", Logged(() => Game.Wait(2.5f)));
		Assert.Equal("200", Ui.reward.text);
		Assert.Equal("100", Ui.rewardExp.text);

		// The next rewarded ad (the loot box's) pays only its own reward.
		AdsManager.instance.RewardedAds();
		Game.Wait(2.5f);
		Assert.Equal("200", Ui.reward.text);
		Cmd("call UI UI_Controller.Menu");
		// Going back to the menu saves the undoubled exp of 100.
		Assert.Equal(exp + 100, ObscuredPrefs.GetInt("exp"));
	}

	[Fact]
	public void Level4_LaysBlocksAheadOfTheCar_AndFinishesAtItsDistance() {
		PlayQuarry();
		Assert.Equal("level_4", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// At the start three blocks lie 100 m apart, beginning at -15.
		Assert.Equal(new[] { -15f, 85f, 185f }, Blocks.Select(b => b.transform.position.x));
		Assert.Equal("Road_Start(Clone)", Blocks[0].name);

		Drive(1000f);
		// At 1000 m the road reaches past 1200 and no block lies more than 350 m behind, so blocks
		// are laid ahead and dropped behind.
		Assert.True(Blocks.Last().connectPoint.position.x > 1200f);
		Assert.True(Blocks[0].transform.position.x >= 1000f - 250f - 100f);
		Assert.False(Ui.result.activeSelf);

		Drive(5000f);
		Assert.Equal("Road_Finish(Clone)", Blocks.Last().name);
		// The finish block sits at -15 + 49 × 100 = 4885.
		Assert.Equal(4885f, Blocks.Last().transform.position.x);
		Assert.True(Ui.result.activeSelf);
		Assert.Equal("Finish!", Ui.whyEnd[0].text);
		Assert.Equal("5000 m.", Ui.curResult.text);
		// The level's finish count and the location's finished flag are both saved.
		Assert.Equal(1, ObscuredPrefs.GetInt("level_4EndTaskprogress"));
		Assert.Contains("Location_2_1,True,True,", ObscuredPrefs.GetString("Locations"));
	}

	[Fact]
	public void Level4_ARunAfterAFinishAndRestart_FinishesAgain() {
		PlayQuarry();
		Drive(5001f);
		Assert.True(Ui.result.activeSelf);
		Cmd("call UI UI_Controller.Restart");
		Game.Wait(0.05f);
		Assert.False(Ui.result.activeSelf);

		Drive(5001f);
		Assert.True(Ui.result.activeSelf);
		Assert.Equal("Finish!", Ui.whyEnd[0].text);
		// The second finish raises the saved count to 2.
		Assert.Equal(2, ObscuredPrefs.GetInt("level_4EndTaskprogress"));
	}

	[Fact]
	public void Level4_LastCPAndRestart_LayTheRoadAgain_AndALowTankFindsFuelAhead() {
		PlayQuarry();
		Drive(1000f);
		// A negative fuel value ends the run as out of fuel, with no checkpoint window offered.
		Cmd("set Jeep(Clone) RCC_CarControllerV3.fuel -1");
		Game.Wait(2.5f);
		Assert.Equal("Out of fuel", Ui.whyEnd[0].text);
		Assert.False(Ui.win_GoCheckPoint.activeSelf);

		Cmd("call UI UI_Controller.LastCP");
		Game.Wait(2.5f);
		// With no checkpoint passed, LastCP returns the car to (0, 1, 0) and lays the road again
		// from its start positions.
		Assert.Equal(new Vector3(0f, 1f, 0f), Car.position);
		Assert.Equal(new[] { -15f, 85f, 185f }, Blocks.Select(b => b.transform.position.x));

		Drive(600f);
		Cmd("call UI UI_Controller.Restart");
		Game.Wait(0.05f);
		Assert.Equal(new[] { -15f, 85f, 185f }, Blocks.Select(b => b.transform.position.x));

		// With fuel at 30, driving to x 120 finds a can at 135, and picking it up fills the tank
		// to fuelMax.
		Cmd("set Jeep(Clone) RCC_CarControllerV3.fuel 30");
		Drive(120f);
		FuelController can = UnityEngine.Object.FindObjectOfType<FuelController>();
		Assert.Equal(135f, can.transform.position.x);
		Cmd("trigger Road_Fuel(Clone) Jeep(Clone)");
		Assert.Equal(CarSettings.instance.fuelMax, RCC_CarControllerV3.instance.fuel);
	}

	[Fact]
	public void CratesAndCoins_EarnCrusherAndCollector() {
		Play(1, 1);
		// Ten crates and four coins earn Crusher and Collector, paying 600 gold and 250 exp; a
		// collected coin is removed and a hit crate has its mc turned off.
		for (int i = 1; i <= 10; i++)
			Cmd("collide Crate_" + i + " Jeep(Clone)");
		for (int i = 1; i <= 4; i++)
			Cmd("trigger Coin_" + i + " Jeep(Clone)");
		Game.Wait(2f);
		Assert.DoesNotContain(EngineHost.AllGameObjects, go => go.name == "Coin_1");
		Assert.False(EngineHost.AllGameObjects.First(go => go.name == "Crate_1").GetComponent<DestController>().mc.enabled);
		Finish();

		UI_Medals medals = UnityEngine.Object.FindObjectOfType<UI_Medals>();
		Assert.Equal(new[] { "Crusher", "Collector" }, medals.list_Medals.Where(m => m.go_Finished.activeSelf).Select(m => m.txt_Name.text));
		Assert.Equal("600", Ui.reward.text);
		Assert.Equal("250", Ui.rewardExp.text);
	}

	[Fact]
	public void BigWheels_WidenTheTrackOnce_WhenAnUpgradeIsBought() {
		ObscuredPrefs.SetInt("money", 9000);
		ObscuredPrefs.SetFloat("Size0", 200f);
		ObscuredPrefs.Save();
		Game.Start(dataPath);
		// Buying the speed upgrade with the saved Size0 of 200 is what moves the wheels.
		Cmd("call Garage UI_Garage_controller.OpenWinUpgrade speed");
		Cmd("call winUpgrade WinUpgradeController.BuyUpgrade");

		// Size 200 with maxDistWheel 150: the wheels 1 m out move to 4/3 m.
		Assert.Equal(4f / 3f, RCC_CarControllerV3.instance.FrontRightWheelCollider.transform.localPosition.x, 3);
	}

	[Fact]
	public void ABoughtTrack_ShowsNoCarFinishedOnIt() {
		// 5000 is enough to buy track 2 of area 1; it is saved as bought but not finished, so the
		// cars text reads 0/5.
		ObscuredPrefs.SetInt("money", 5000);
		ObscuredPrefs.Save();
		Game.Start(dataPath);
		Cmd("call winLevels GameObject.SetActive true");
		Cmd("call UI_Locations_AreaItem(Clone) UI_Locations_AreaItem.Click_Play");
		Cmd("call UI_Locations_LocationItem(Clone)#2 UI_Locations_LocationItem.Click");
		Cmd("call winLevels UI_Locations.Click_Buy");

		Assert.Equal("Finish on 5 different cars. 0/5: ", UI_Locations.instance.txt_Cars.text);
		Assert.Contains("Location_1_2,True,False,1000000 ", ObscuredPrefs.GetString("Locations"));
	}
}
