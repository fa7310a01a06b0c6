using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The start: the menu built by the host, the sign-in, the profile loaded and shown, the saved car spawned.</summary>
public class StartTests : GameTest
{
	static UI_Garage_controller Ui { get { return UI_Garage_controller.instance; } }

	/// <summary>Run one: +2000 money from the VK bonus button, +25 gold as a crate would pay, saved to PlayFab.</summary>
	void FirstRunEarns()
	{
		Game.Start(dataPath);
		Assert.StartsWith("call", Game.Command("call Garage UI_Garage_controller.OpenSocial vk"));
		PlayerInfo.SetCurrency(Currency.Gold, true, 25);
		PlayfabController.instance.SaveDataToPlayfab();
		Game.Wait(1f);
		Application.Quit();
		// A new process starts with no profile in memory.
		PlayerInfo.gold = 0;
	}

	static void AssertEarnedProfileShown()
	{
		Assert.True(PlayfabController.instance.isLoaded);
		Assert.Equal("2000", Ui.moneyText.text);
		Assert.Equal("Jeep", CarSettings.instance.name);
		// The online header is filled when the online garage opens.
		Assert.StartsWith("call", Game.Command("call Garage UI_Garage_controller.Click_MP_MainMenu"));
		Assert.Equal("25", Ui.mp_gold.text);
	}

	[Fact]
	public void FirstStart_LoadsTheDefaultProfileAndSpawnsTheCar()
	{
		Game.Start(dataPath);

		Assert.True(PlayfabController.instance.isLoaded);
		Assert.True(PlayfabController.instance.isInit);
		Assert.Equal("0", Ui.moneyText.text);
		Assert.Equal("" + ObscuredPrefs.GetInt("exp", 0), Ui.expText.text);
		Assert.Equal("10/10", Ui.fuelText.text);
		Assert.Equal("0", Ui.mp_money.text);
		Assert.Equal("0", Ui.mp_gold.text);
		Assert.Equal("Jeep(Clone)", RCC_CarControllerV3.instance.name);
		Assert.False(Ui.waitCar.activeSelf);
		// A new player's daily-reward window waits for the next menu load.
		Assert.False(Ui.winDailyRewards.activeSelf);
	}

	[Fact]
	public void SecondStart_ShowsTheSameProfile_AndTheDueDailyReward()
	{
		FirstRunEarns();

		Game.Start(dataPath);

		AssertEarnedProfileShown();
		Assert.True(Ui.winDailyRewards.activeSelf);
	}

	[Fact]
	public void SecondStart_WithoutLocalPrefs_TakesTheProfileFromPlayFab()
	{
		FirstRunEarns();
		File.Delete(Path.Combine(dataPath, "PlayerPrefs.txt"));
		MarkTutorialDone();

		Game.Start(dataPath);

		AssertEarnedProfileShown();
	}
}
