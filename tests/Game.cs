using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A reset world for one test: its own data folder, the Player's scenes registered, every log line
/// kept. Disposing it fails the test if a script threw.
/// </summary>
public sealed class Game : IDisposable
{
	public readonly List<string> Log = new List<string>();
	public readonly List<string> Exceptions = new List<string>();
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "lane-tests", Guid.NewGuid().ToString("N"));

	public Game(int seed = 1)
	{
		EngineHost.Reset(DataPath);
		EngineHost.Seed(seed);
		Application.logMessageReceived += (condition, stack, type) =>
		{
			Log.Add(condition);
			if (type == LogType.Exception)
				Exceptions.Add(condition + "\n" + stack);
		};
		Scenes.RegisterAll();
	}

	/// <summary>Loads a level as the game does, at the end of a frame.</summary>
	public Game Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Step();
		return this;
	}

	public void Wait(float seconds)
	{
		EngineHost.Run(seconds);
	}

	/// <summary>Taps a button on screen, then lets the press play out.</summary>
	public void Click(string name, float wait = 0.5f)
	{
		Assert.True(EngineHost.Click(name), name + " is not on screen");
		Wait(wait);
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	public bool Logged(string line)
	{
		return Log.Contains(line);
	}

	public void Dispose()
	{
		EngineHost.Reset(Path.Combine(DataPath, "after"));
		Directory.Delete(DataPath, true);
		Assert.Empty(Exceptions);
	}
}
