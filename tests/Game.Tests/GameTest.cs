using System;
using System.IO;
using UnityEngine;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>Every test runs on a reset engine with a fresh, empty data folder.</summary>
[Collection("engine")]
public abstract class GameTest : IDisposable {
	protected readonly string dataPath;

	protected GameTest() {
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineHost.Reset(dataPath);
	}

	public void Dispose() {
		EngineHost.Reset(dataPath);
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
