using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the player does, with its own data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string m_dataPath;

	protected GameTest()
	{
		m_dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_dataPath);
		Player.SceneBuilder.Start();
	}

	/// <summary>Quits and starts again on the same data, as a player's next run would.</summary>
	protected void Restart()
	{
		Application.Quit();
		Player.SceneBuilder.Start();
	}

	protected static void Run(float seconds) { EngineHost.Run(seconds); }

	protected static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		return go.GetComponent<T>();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(m_dataPath, true); } catch (IOException) { }
	}
}
