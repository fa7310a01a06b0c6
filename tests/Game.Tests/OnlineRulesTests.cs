/*
 * Checks the online race's checkpoint, fall and car-setup rules on hand-built objects in a
 * PhotonNetwork room. BuildRace connects, creates a room, links MP_Controller and MP_Events to
 * each other, and lays out checkpoints along x with a fall zone and a finish. It then registers
 * two cars as the player's own and the enemy. Pass sends OnTriggerEnter from a car's collider to a
 * checkpoint and runs two frames so the result is in place before any assertion.
 */
using UnityEngine;
using Xunit;

/// <summary>Rules the online race rests on, on a few objects in a room of the Photon stand-in.</summary>
public class OnlineRulesTests : GameTest {
	MP_Controller controller;
	MP_Checkpoint cp1, cp2, pit, finish;
	MP_Car myCar, bot;

	static void Frames(int n) {
		for (int i = 0; i < n; i++) EngineHost.RunFrame(0.02f);
	}

	void BuildRace() {
		PhotonNetwork.ConnectUsingSettings("1");
		// Frames run after connecting and after creating the room so each step completes before
		// the next.
		Frames(2);
		PhotonNetwork.CreateRoom(null, new RoomOptions(), null);
		Frames(2);

		GameObject mp = new GameObject("MP_Controller");
		controller = mp.AddComponent<MP_Controller>();
		MP_Events events = mp.AddComponent<MP_Events>();
		// Each component holds the other; both links are set before the first frame runs.
		events.mp_Controller = controller;
		controller.mp_Events = events;

		MP_Scene scene = new GameObject("MP_Scene").AddComponent<MP_Scene>();
		scene.Mines_My_Parent = new GameObject("Mines_My").transform;
		scene.Mines_Enemy_Parent = new GameObject("Mines_Enemy").transform;
		cp1 = Checkpoint("cp1", 10);
		cp2 = Checkpoint("cp2", 20);
		pit = Checkpoint("pit", 25);
		pit.isFall = true;
		finish = Checkpoint("finish", 30);
		finish.isFinish = true;
		// The list order is the order the checkpoints must be passed in.
		scene.Checkpoints.AddRange(new[] { cp1, cp2, pit, finish });

		myCar = Car("car", 1001);
		bot = Car("bot", 1002);
		controller.car_my = myCar.gameObject;
		controller.car_my_mp = myCar;
		// Matches the viewID on myCar's PhotonView, which is how this car is known as the player's
		// own.
		controller.car_my_viewID = 1001;
		controller.car_enemy = bot.gameObject;
		controller.car_enemy_mp = bot;
		Frames(1);
	}

	static MP_Checkpoint Checkpoint(string name, float x) {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, 0);
		return go.AddComponent<MP_Checkpoint>();
	}

	static MP_Car Car(string name, int viewID) {
		GameObject go = new GameObject(name);
		// The Player tag and the Collider are what checkpoint triggers receive from the car.
		go.tag = "Player";
		go.AddComponent<PhotonView>().viewID = viewID;
		go.AddComponent<Collider>();
		MP_Car car = go.AddComponent<MP_Car>();
		// The respawn point starts on its own object and is replaced by each counted checkpoint.
		car.checkPoint = new GameObject(name + "_respawn").transform;
		return car;
	}

	static void Pass(MP_Checkpoint checkpoint, MP_Car car) {
		EngineHost.SendContact(checkpoint.gameObject, "OnTriggerEnter", car.GetComponent<Collider>());
		Frames(2);
	}

	[Fact]
	public void CheckpointPassedOutOfOrderIsNotCounted() {
		BuildRace();

		// cp2 and finish passed before cp1 do not count. After cp1, checkPoint becomes cp1's
		// transform, yet finish still fails because cp2 was skipped.
		Pass(cp2, bot);
		Pass(finish, bot);
		Assert.False(bot.isFinish);
		Assert.False(controller.isFinishTimer);

		Pass(cp1, bot);
		Assert.Same(cp1.transform, bot.checkPoint);
		Pass(finish, bot);
		Assert.False(bot.isFinish);
	}

	[Fact]
	public void FallPutsTheCarBackOnItsLastCheckpoint() {
		BuildRace();

		Pass(cp1, myCar);
		// The car is moved below the pit, then passes the fall zone. It is put back at cp1's (10,
		// 0, 0), its last counted checkpoint.
		myCar.transform.position = new Vector3(24, -30, 0);
		Pass(pit, myCar);
		Frames(2);

		Assert.Equal(cp1.transform.position, myCar.transform.position);
	}

	[Fact]
	public void SetupCarAppliesTheProgressLineAndTheDriver() {
		AllData data = new GameObject("AllData").AddComponent<AllData>();
		data.Upgrades = new[] { Upgrade("Engine", 0.5f), Upgrade("Speed", 0.1f) };
		FlagData flag = ScriptableObject.CreateInstance<FlagData>();
		flag.displayName_ = "pirate";
		ColorData red = ScriptableObject.CreateInstance<ColorData>();
		red.displayName_ = "red";
		red.color = Color.red;
		data.Flags = new[] { flag };
		data.Colors = new[] { red };
		CarData jeep = ScriptableObject.CreateInstance<CarData>();
		jeep.displayName_ = "jeep";
		jeep.engineBase = 100;
		jeep.speedBase = 50;

		GameObject go = new GameObject("jeep");
		RCC_CarControllerV3 rcc = go.AddComponent<RCC_CarControllerV3>();
		GameObject flagGO = new GameObject("flag");
		flagGO.transform.SetParent(go.transform);
		flagGO.AddComponent<Renderer>();
		Renderer body = go.AddComponent<Renderer>();
		MP_Car car = go.AddComponent<MP_Car>();
		car.car_Controller = rcc;
		car.flagGO = flagGO;
		car.bodyRenderers = new[] { body };
		car.carData = jeep;

		// Flag "pirate" and colour "red" are found by displayName_. The expected values fit 100 ×
		// (1 + 0.5 × 2) = 200 for engine and 50 × (1 + 0.1 × 1) = 55 for speed.
		car.SetupCar("jeep 0 2 1 0 pirate red 0 0", false);

		Assert.True(flagGO.activeSelf);
		Assert.Equal(Color.red, body.material.GetColor("_BaseColor"));
		Assert.Equal(200f, rcc.engineTorque);
		Assert.Equal(55f, rcc.maxspeed);

		DriverData driver = ScriptableObject.CreateInstance<DriverData>();
		driver.change_Engine = 0.5f;
		// The driver's change_Engine of 0.5 takes the torque from 200 to 300, that is 200 × 1.5.
		car.SetupDriver(driver);
		Assert.Equal(300f, rcc.engineTorque);
	}

	static UpgradeData Upgrade(string name, float valKoef) {
		UpgradeData upgrade = ScriptableObject.CreateInstance<UpgradeData>();
		upgrade.upgradeName = name;
		upgrade.valKoef = valKoef;
		upgrade.maxLevel = 5;
		return upgrade;
	}
}
