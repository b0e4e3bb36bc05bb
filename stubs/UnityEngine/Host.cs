// Stand-in for the Unity engine's player: the host side that the start and the tests drive (scenes, frames,
// input, app pause, device settings), and the engine's services the scripts call (time, input, application,
// screen, camera, log, saved preferences, device info).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Host
	{
		public static int ScreenWidth = 1080, ScreenHeight = 1920, SystemMemorySize = 4096;
		public static float ScreenDpi = 420;
		public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
		public static bool QuitRequested { get; internal set; }
		public static List<string> Gui => GUI.drawn;

		public static void AddScene(string name, Action build) => Loop.scenes.Add((name, build));
		public static void LoadScene(int index) => Loop.LoadNow(index);
		public static void LoadScene(string name) => Loop.LoadNow(Loop.SceneIndex(name));
		public static void Frame() => Loop.Frame();
		public static void Run(float seconds) { for (int i = 0; i < Mathf.RoundToInt(seconds * 60) && !QuitRequested; i++) Loop.Frame(); }

		public static void SetAxis(string name, float value) => Input.next.axes[name] = value;
		public static void PressButton(string name) => Input.next.buttons.Add(name);
		public static void PressKey(KeyCode key) => Input.next.keys.Add(key);
		public static void AddTouch(Touch touch) => Input.next.touches.Add(touch);

		public static void Pause(bool paused)
		{
			foreach (var b in Loop.components.OfType<Behaviour>().Where(b => !b.destroyed && b.awoken).ToList()) Loop.Send(b, "OnApplicationPause", paused);
		}

		/// <summary>Takes an object out of the scene as an asset to copy: it gets no messages and Find does not see it.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (Transform t in go.transform.Walk()) t.gameObject.isPrefab = true;
			return go;
		}

		public static void Reset()
		{
			Loop.Reset();
			Time.Reset();
			Input.current = new Input.State(); Input.next = new Input.State();
			GUI.drawn.Clear();
			PlayerPrefs.cache = null;
			Application.logMessageReceived = null;
			QuitRequested = false;
		}
	}

	public static class Time
	{
		const float frame = 1f / 60f;
		public static float timeScale { get; set; } = 1;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>
		/// Each frame lasts exactly 1/60 s here, unlike Unity, where deltaTime and
		/// realtimeSinceStartup follow the wall clock.
		/// </summary>
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = frame;
			deltaTime = frame * timeScale;
			time += deltaTime;
			realtimeSinceStartup += frame;
		}
		internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
	}

	public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Alpha1, Alpha2, Alpha3, Alpha4, D, G, K, L, M, N, P, S, X, Z }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		internal class State
		{
			internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();
			internal readonly HashSet<string> buttons = new HashSet<string>();
			internal readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
			internal readonly List<Touch> touches = new List<Touch>();
		}
		internal static State current = new State(), next = new State();
		internal static void NextFrame() { current = next; next = new State(); }

		/// <summary>
		/// An unset axis gives 0 here, where Unity throws for an axis missing from its input
		/// settings; with no smoothing, GetAxisRaw equals GetAxis.
		/// </summary>
		public static float GetAxis(string name) => current.axes.TryGetValue(name, out float v) ? v : 0;
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static bool GetButton(string name) => current.buttons.Contains(name);
		public static bool GetKeyDown(KeyCode key) => current.keys.Contains(key);
		public static Touch[] touches => current.touches.ToArray();
		public static int touchCount => current.touches.Count;
		public static Touch GetTouch(int index) => current.touches[index];
	}

	public enum RuntimePlatform { Android = 11, IPhonePlayer = 8 }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static LogCallback logMessageReceived;
		/// <summary>
		/// Fixed here, unlike Unity, which reports the running platform and build version.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string version => "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }
		public static int loadedLevel => Loop.currentScene;
		public static string loadedLevelName => Loop.currentScene < 0 ? "" : Loop.scenes[Loop.currentScene].name;
		public static void LoadLevel(int index) => Loop.RequestLoad(index);
		public static void LoadLevel(string name) => Loop.RequestLoad(Loop.SceneIndex(name));
		public static AsyncOperation LoadLevelAsync(int index) => Loop.RequestLoadAsync(index);
		public static AsyncOperation LoadLevelAsync(string name) => Loop.RequestLoadAsync(Loop.SceneIndex(name));
		/// <summary>
		/// Only logs and sets the flag that ends Host.Run; Unity closes the player, and its OpenURL
		/// opens the address, which this stub only logs.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class Debug
	{
		static void Emit(object message, LogType type, string stack = "") => Application.logMessageReceived?.Invoke(message?.ToString() ?? "Null", stack, type);
		public static void Log(object message) => Emit(message, LogType.Log);
		public static void LogWarning(object message) => Emit(message, LogType.Warning);
		public static void LogError(object message) => Emit(message, LogType.Error);
		public static void LogException(Exception e) => Emit(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace);
	}

	public static class Screen
	{
		public static int width => Host.ScreenWidth;
		public static int height => Host.ScreenHeight;
		public static float dpi => Host.ScreenDpi;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public bool orthographic = true;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Always an orthographic mapping that ignores rotation, unlike Unity, which projects
			// in perspective when orthographic is false.
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> cache;
		static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		static Dictionary<string, string> Prefs => cache ??= System.IO.File.Exists(File)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
		/// <summary>
		/// Every set writes the file at once, unlike Unity, which writes on Save or quit.
		/// </summary>
		static void Set(string key, string value) { Prefs[key] = value; Save(); }
		public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs));
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		/// <summary>
		/// Values are stored as strings, so GetInt also reads one saved by SetString, where Unity
		/// keeps ints and strings apart.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
	}

	public static class SystemInfo
	{
		public static int systemMemorySize => Host.SystemMemorySize;
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file);
			}
		}
	}

	public static class QualitySettings
	{
		public static int level { get; private set; } = 2;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
		public static int GetQualityLevel() => level;
	}
}
