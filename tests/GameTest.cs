using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts the engine and the outside services afresh, with its own save folder, and keeps what
/// the log said.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> log = new List<string>();
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		Host.PersistentDataPath = dataPath;
		OnePF.OpenIAB.Reset();
		DeltaDNA.DDNA.Reset();
		AppsFlyer.Reset();
		Heyzap.HeyzapAds.Reset();
		GooglePlayGames.PlayGamesPlatform.Reset();
		(HeyzapHandler.adsFrequency, HeyzapHandler.adsCooldown) = (2, 30);
		Listen();
	}

	void Listen() => Application.logMessageReceived += Heard;
	void Heard(string message, string stack, LogType type) => log.Add(type == LogType.Log ? message : type + ": " + message);

	/// <summary>
	/// The start's run: every scene registered, _scene loaded and half a second played; _debugger as `--debugger`.
	/// </summary>
	protected void Boot(int _scene = 0, int _seed = 1, bool _debugger = false)
	{
		UnityEngine.Random.InitState(_seed);
		Player.Boot(dataPath, _scene, Heard, _debugger);
	}

	/// <summary>What the start prints for _move: the log, then what changed on the screen.</summary>
	protected static string Screen(string _move)
	{
		TextWriter console = Console.Out;
		StringWriter screen = new StringWriter();
		Console.SetOut(screen);
		try { Player.Move(_move); }
		finally { Console.SetOut(console); }
		return screen.ToString();
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
