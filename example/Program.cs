using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: `--data DIR` (else $GAME_DATA, else ~/.icecream-data) holds the save; `--seed N` makes the
/// random waves repeat; `--debugger` plays a development build, with the Debugger overlay. Then one typed move a line.
/// </summary>
public static class Program
{
	public static void Main(string[] _args)
	{
		int i = Array.IndexOf(_args, "--data");
		string dir = i >= 0 && i + 1 < _args.Length ? _args[i + 1] : Environment.GetEnvironmentVariable("GAME_DATA");
		if (string.IsNullOrEmpty(dir))
			dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".icecream-data");
		Console.WriteLine("Moves: up down left right | swipe up|down|left|right | tap | space | back | click NAME | wait SECONDS | pause | resume | look | quit");
		int seed = Array.IndexOf(_args, "--seed");
		if (seed >= 0 && seed + 1 < _args.Length)
			UnityEngine.Random.InitState(int.Parse(_args[seed + 1]));
		Player.Boot(dir, _debugger: Array.IndexOf(_args, "--debugger") >= 0);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Moves read from a file are echoed, so the printout reads as a play-through.
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			if (!Player.Move(line))
				break;
		}
	}
}
