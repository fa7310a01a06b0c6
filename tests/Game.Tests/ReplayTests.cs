using UnityEngine;
using Xunit;

/// <summary>The ghost: a finished lap of Forest road recorded per checkpoint, played back on the next start of the track.</summary>
public class ReplayTests : GameTest {
	static string Run(string line) {
		string output = Host.Game.Command(line);
		Assert.DoesNotContain("error", output);
		return output;
	}

	/// <summary>The car at x for that long (a sample is recorded about every 0.3 s).</summary>
	static void Drive(float x, float seconds) {
		RCC_CarControllerV3.instance.transform.position = new Vector3(x, 1f, 0f);
		Host.Game.Wait(seconds);
	}

	[Fact]
	public void TheGhost_PlaysOnThroughASegmentOfTwoSamples() {
		// A lap recorded: several samples to CheckPoint_1, two to CheckPoint_2, one to the finish.
		Host.Game.Start(dataPath);
		ProfileCollectionsTests.PlayForestRoad();
		Drive(50f, 1.5f);
		Run("trigger CheckPoint_1 Jeep(Clone)");
		Drive(110f, 0.3f);
		Drive(120f, 0.3f);
		Run("trigger CheckPoint_2 Jeep(Clone)");
		Drive(300f, 0.5f);
		Run("trigger Finish Jeep(Clone)");
		Host.Game.Wait(4f);
		Run("call UI UI_Controller.Menu");

		// The next start plays it: stitched into the second segment, its two samples, to their end.
		string log = TrackRewardsTests.Logged(() => { ProfileCollectionsTests.PlayForestRoad(); Host.Game.Wait(5f); });
		ReplayController replay = ReplayController.instance;
		Assert.Equal(2, replay.listArrPosRead[1].Count);
		Assert.DoesNotContain("Exception", log);
		Assert.True(Vector3.Distance(new Vector3(120f, 1f, 0f), replay.carGhost.transform.position) < 0.1f);
	}
}
