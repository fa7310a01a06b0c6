using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class DailyModeTests : GameTest {
	readonly ITestOutputHelper output;
	public DailyModeTests(ITestOutputHelper output) { this.output = output; }

	string Cmd(string line) { string s = Host.Game.Command(line); output.WriteLine("> " + line + "\n" + s); return s; }

	[Fact]
	public void Scratch() {
		EngineHost.SceneBuilder = name => {
			if (name == "menu") {
				new GameObject("DailyRewards").AddComponent<NiobiumStudios.DailyRewards>();
				new GameObject("Localisation").AddComponent<SmartLocalization.Localisation>();
				DailyModeController dm = new GameObject("DailyModeController").AddComponent<DailyModeController>();
				Host.Catalogue.WireDailyModes(dm);
			} else Host.Scenes.Build(name);
		};
		EngineHost.ResourceLoader = Host.Resources.Load;
		SceneManager.LoadScene("menu");
		Host.Game.Wait(1f);
		Cmd("prefs daily");
		Cmd("call DailyModeController DailyModeController.StartDailyMode");
		Cmd("wait 1");
		Cmd("scene");
		Cmd("show HUD");
		Cmd("call HUD UI_DailyMode_Game.Click_Play");
		Cmd("wait 3");
		Cmd("scene");
		Cmd("trigger CargoLimit Cargo_1");
		Cmd("trigger Finish Truck_Cargo(Clone)");
		Cmd("show Result");
		Cmd("trigger Finish Truck_Cargo(Clone)");
		Cmd("prefs daily");
		Cmd("call Result UI_DailyModeResult.Click_LoadMenu");
		Cmd("wait 1");
		Cmd("scene");
	}
}
