using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts the engine afresh, with its own save folder, and keeps what the log said.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> log = new List<string>();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		Host.PersistentDataPath = dataPath;
		Application.logMessageReceived += (message, stack, type) => log.Add(type == LogType.Log ? message : type + ": " + message);
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
