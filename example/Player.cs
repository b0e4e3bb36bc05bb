using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for a player: boots the scenes, turns typed moves into a frame's input, runs the
/// frames and prints what changed on the screen. Tests drive the same moves.
/// </summary>
public static class Player
{
	static readonly Dictionary<string, Vector2> ways = new Dictionary<string, Vector2> {
		{ "up", new Vector2(0, 1) }, { "down", new Vector2(0, -1) }, { "left", new Vector2(-1, 0) }, { "right", new Vector2(1, 0) } };
	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
		{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow } };
	static Dictionary<object, string> seen = new Dictionary<object, string>();
	static string scene;

	/// <summary>
	/// A fresh run on _dataDir: every scene registered, the first (or _scene) loaded and half a second played.
	/// _log (a test's) hears the log from the start; _debugger puts the Debugger overlay in every scene.
	/// </summary>
	public static void Boot(string _dataDir, int _scene = 0, Application.LogCallback _log = null, bool _debugger = false)
	{
		Host.Reset();
		Scenes.debugger = _debugger;
		Directory.CreateDirectory(_dataDir);
		Host.PersistentDataPath = _dataDir;
		Application.logMessageReceived += (_msg, _stack, _type) => Console.WriteLine(_type == LogType.Log ? "  log: " + _msg : "  " + _type + ": " + _msg);
		Application.logMessageReceived += _log;
		Scenes.Register();
		seen.Clear();
		scene = null;
		Host.LoadScene(_scene);
		Host.Run(0.5f);
		Show();
	}

	/// <summary>
	/// One typed move, then half a second of frames (a wait runs its own time); prints what changed.
	/// Returns false when the run ends (quit, or the game quit).
	/// </summary>
	public static bool Move(string _line)
	{
		string[] w = _line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = w.Length > 1 ? string.Join(" ", w.Skip(1)) : "";
		if (w.Length == 0)
			return true;
		try
		{
			switch (w[0])
			{
				case "up": case "down": case "left": case "right":
					if (ways[w[0]].x != 0) Host.SetAxis("Horizontal", ways[w[0]].x);
					if (ways[w[0]].y != 0) Host.SetAxis("Vertical", ways[w[0]].y);
					Host.PressKey(keys[w[0]]);
					break;
				case "swipe" when ways.ContainsKey(arg):
					Swipe(ways[arg]);
					break;
				case "tap":
					Touch(TouchPhase.Began, Centre(), Vector2.zero);
					Touch(TouchPhase.Ended, Centre(), Vector2.zero);
					break;
				case "space":
					Host.PressButton("Jump");
					Host.PressKey(KeyCode.Space);
					break;
				case "back":
					Host.PressKey(KeyCode.Escape);
					break;
				case "click" when arg != "":
					Button b = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(_b => _b.name == arg && Clickable(_b));
					if (b == null)
					{
						Console.WriteLine("There is no active button " + arg);
						return true;
					}
					b.onClick.Invoke();
					break;
				case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s):
					Host.Run(s);
					Show();
					return !Host.QuitRequested;
				case "pause": case "resume":
					Host.Pause(w[0] == "pause");
					break;
				case "look":
					Look();
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("Unknown move: " + _line.Trim());
					return true;
			}
			Host.Run(0.5f);
		}
		catch (Exception e)
		{
			Console.WriteLine("  Exception: " + e);
		}
		Show();
		return !Host.QuitRequested;
	}

	/// <summary>
	/// A finger from the screen's centre, 400 px that way over four frames, then lifted.
	/// </summary>
	static void Swipe(Vector2 _way)
	{
		Vector2 p = Centre();
		Touch(TouchPhase.Began, p, Vector2.zero);
		for (int i = 0; i < 4; i++)
		{
			p += _way * 100;
			Touch(TouchPhase.Moved, p, _way * 100);
		}
		Touch(TouchPhase.Ended, p, Vector2.zero);
	}

	static void Touch(TouchPhase _phase, Vector2 _position, Vector2 _delta)
	{
		Host.AddTouch(new Touch { fingerId = 0, position = _position, deltaPosition = _delta, phase = _phase, tapCount = 1 });
		Host.Frame();
	}

	static Vector2 Centre()
	{
		return new Vector2(Host.ScreenWidth / 2f, Host.ScreenHeight / 2f);
	}

	/// <summary>
	/// Interactable, its image on the screen, and no CanvasGroup above it blocks it.
	/// </summary>
	static bool Clickable(Button _button)
	{
		if (!_button.enabled || !_button.interactable || !Shown(_button.GetComponent<Image>()))
			return false;
		for (Transform t = _button.transform; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() != null && !t.GetComponent<CanvasGroup>().interactable)
				return false;
		return true;
	}

	/// <summary>
	/// Every active, enabled Text with text and Image with a sprite, named with its parent's name, unless
	/// faded out (its colour or renderer alpha, or a CanvasGroup's above it, is 0) or off the screen: on a
	/// Canvas, slid past the screen's pixels (the scripts park panels at ±1300 and more from the centre);
	/// outside one (the shop), outside the main camera's view. Then the music heard: each playing,
	/// unmuted audio source above volume 0, by its clip's name. Then each non-blank text OnGUI drew.
	/// </summary>
	static Dictionary<object, string> Visible()
	{
		Dictionary<object, string> now = new Dictionary<object, string>();
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (Shown(t) && !string.IsNullOrEmpty(t.text))
				now[t] = Label(t) + "\"" + t.text.Replace("\n", " ") + "\"";
		foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>())
			if (Shown(i) && i.sprite != null)
				now[i] = Label(i) + "[" + i.sprite.name + "]";
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (a.isPlaying && !a.mute && a.volume > 0)
				now[a] = "  music: " + a.clip.name;
		foreach (string g in Host.Gui)
			if (!string.IsNullOrWhiteSpace(g))
				now["gui: " + g] = "  gui: " + g;
		return now;
	}

	static string Label(Component _c)
	{
		return "  " + (_c.transform.parent != null ? _c.transform.parent.name + "/" : "") + _c.name + ": ";
	}

	static bool Shown(Graphic _graphic)
	{
		if (!_graphic.enabled || _graphic.color.a <= 0 || _graphic.canvasRenderer.GetAlpha() <= 0)
			return false;
		bool onCanvas = false;
		for (Transform t = _graphic.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<CanvasGroup>() != null && t.GetComponent<CanvasGroup>().alpha <= 0)
				return false;
			onCanvas |= t.GetComponent<Canvas>() != null;
		}
		Vector3 p = _graphic.transform.position;
		Vector2 half = new Vector2(Host.ScreenWidth, Host.ScreenHeight) / 2f;
		if (!onCanvas && Camera.main != null)
		{
			p -= Camera.main.transform.position;
			half *= Camera.main.orthographicSize / half.y;
		}
		return Mathf.Abs(p.x) <= half.x && Mathf.Abs(p.y) <= half.y;
	}

	static void Look()
	{
		seen = Visible();
		Console.WriteLine("  -- screen of " + Application.loadedLevelName + " --");
		foreach (string line in seen.Values)
			Console.WriteLine(line);
	}

	/// <summary>
	/// The scene's name when it changed, then each Text or Image new or changed (or moved to another
	/// parent, as a scoop to a cone), music or drawn text new since the last print.
	/// </summary>
	static void Show()
	{
		if (Application.loadedLevelName != scene)
		{
			scene = Application.loadedLevelName;
			Console.WriteLine("== " + scene + " ==");
		}
		Dictionary<object, string> now = Visible();
		foreach (KeyValuePair<object, string> p in now)
			if (!seen.TryGetValue(p.Key, out string old) || old != p.Value)
				Console.WriteLine(p.Value);
		seen = now;
	}
}
