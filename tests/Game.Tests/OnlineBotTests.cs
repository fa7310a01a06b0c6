using Xunit;

/// <summary>The bot's zones on the online map (MP_Trigger) and our boost's length, through the host during a race
/// against the bot.</summary>
public class OnlineBotTests : GameTest {
	static string Cmd(string line) { return Host.Game.Command(line); }

	static MP_Car Bot { get { return MP_Controller.instance.car_enemy_mp; } }

	static MP_Car My { get { return MP_Controller.instance.car_my_mp; } }

	[Fact]
	public void BotPassingANitroZoneBoostsWithItsOwnFlameAndItsTankRefills() {
		OnlineRaceTests.StartRace(dataPath);
		// Our car's nitro runs after the bot's each frame here and would redraw our bar; paused, only the bot could.
		Cmd("set " + OnlineRaceTests.MyCar + " MP_Nitro.enabled false");

		Cmd("trigger Zone_Nitro_1 " + OnlineRaceTests.Bot);
		Host.Game.Wait(1f);
		Assert.True(Bot.mp_Nitro.isNitro);
		Assert.True(Bot.mp_Nitro.nitro_GO.activeSelf);
		Assert.False(My.mp_Nitro.nitro_GO.activeSelf);
		Assert.Equal(1f, MP_UI.instance.progress_Nitro.fillAmount);

		// The boost lasts 5 s and empties the tank; it refills in 1 s, so the next zone boosts again.
		Host.Game.Wait(5.5f);
		Assert.False(Bot.mp_Nitro.isNitro);
		Assert.False(Bot.mp_Nitro.nitro_GO.activeSelf);
		Cmd("trigger Zone_Nitro_2 " + OnlineRaceTests.Bot);
		Assert.True(Bot.mp_Nitro.isNitro);
	}

	[Fact]
	public void TheAcesBoostLastsATenthLonger() {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Drivers", "Rookie,0 Ace,1");
		OnlineRaceTests.StartRace(dataPath);
		Cmd("set btn_Nitro RCC_UIController.pressing true");
		Host.Game.Wait(0.05f);
		Cmd("set btn_Nitro RCC_UIController.pressing false");
		Assert.True(My.mp_Nitro.isNitro);
		Host.Game.Wait(5.3f);
		Assert.True(My.mp_Nitro.isNitro);
		Host.Game.Wait(0.3f);
		Assert.False(My.mp_Nitro.isNitro);
	}

	[Fact]
	public void NoTorqueZoneStopsTheBotsTorqueUntilItLeavesAndZonesLeaveOurCarAlone() {
		OnlineRaceTests.StartRace(dataPath);

		Cmd("trigger Zone_NoTorque_1 " + OnlineRaceTests.Bot);
		Host.Game.Wait(1f);
		Assert.False(Bot.isCanTorque);
		Assert.StartsWith("leave Zone_NoTorque_1", Cmd("leave Zone_NoTorque_1 " + OnlineRaceTests.Bot));
		Assert.True(Bot.isCanTorque);

		Cmd("trigger Zone_NoTorque_1 " + OnlineRaceTests.MyCar);
		Cmd("trigger Zone_Nitro_1 " + OnlineRaceTests.MyCar);
		Assert.True(My.isCanTorque);
		Assert.False(My.mp_Nitro.isNitro);
	}
}
