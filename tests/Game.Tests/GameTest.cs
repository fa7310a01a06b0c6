using System;
using System.IO;
using UnityEngine;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>Every test runs on a reset engine with a fresh data folder that holds only a finished tutorial.</summary>
[Collection("engine")]
public abstract class GameTest : IDisposable {
	protected readonly string dataPath;

	protected GameTest() {
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		MarkTutorialDone();
		EngineHost.Reset(dataPath);
	}

	/// <summary>A returning player's profile: both tutorial maps marked done in the data folder's PlayerPrefs.</summary>
	protected void MarkTutorialDone() {
		File.AppendAllText(Path.Combine(dataPath, "PlayerPrefs.txt"), "i\tlevel_1 tutorial\t1\ni\tlevel_2 tutorial\t1\n");
	}

	public void Dispose() {
		EngineHost.Reset(dataPath);
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
