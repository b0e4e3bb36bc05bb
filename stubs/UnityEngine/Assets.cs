// Stand-in for the Unity engine's assets and devices: resources on disk, audio, particles, sprites and
// textures, immediate-mode GUI, inspector attributes, and the phone's Java bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>
		/// Only audio is read: for Sprite, Texture and other types this gives null, where Unity
		/// loads the asset of that type.
		/// </summary>
		static Object LoadFile(string file, Type type)
		{
			if (type != typeof(AudioClip) && type != typeof(Object)) return null;
			byte[] wav = File.ReadAllBytes(file);
			int byteRate = wav.Length >= 44 ? BitConverter.ToInt32(wav, 28) : 0, dataSize = wav.Length >= 44 ? BitConverter.ToInt32(wav, 40) : 0;
			return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
		}
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : LoadFile(file, typeof(T)) as T;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => LoadFile(f, typeof(T)) as T).Where(o => o != null).ToArray();
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		float vol = 1, startedAt;
		bool playing;
		public AudioClip clip { get; set; }
		public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Plays nothing and ignores volumeScale; it only logs the clip's name unless muted, where
		/// Unity plays the clip once over the source.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) { if (!mute) Debug.Log("sound " + oneShot?.name); }
	}

	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Emit and Clear do nothing here; Unity emits that many particles at once and removes all
		/// live particles.
		/// </summary>
		public void Emit(int count) { }
		public void Clear() { }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		/// <summary>
		/// format and mipmap are ignored: one Color is kept per pixel, and EncodeToPNG always
		/// writes 8-bit RGBA.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}
		public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		/// <summary>
		/// Empty; Unity uploads the changed pixels to the GPU here.
		/// </summary>
		public void Apply() { }

		/// <summary>Copies from the screen, which the stand-in never draws on: its clear colour.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
				for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++) pixels[y * width + x] = Color.black;
		}

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255));
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new MemoryStream();
			WriteInt(header, width); WriteInt(header, height);
			header.Write(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", header.ToArray());
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}
	}

	public class Sprite : Object { }

	public class GUIStyleState
	{
		public Color textColor { get; set; }
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUI
	{
		internal static readonly List<string> drawn = new List<string>();
		/// <summary>
		/// Nothing is drawn; the text is only added to drawn, and position and style are ignored,
		/// unlike Unity's GUI.
		/// </summary>
		public static void Box(Rect position, string text, GUIStyle style = null) => drawn.Add(text);
		public static void Label(Rect position, string text, GUIStyle style = null) => drawn.Add(text);
	}

	/// <summary>
	/// These attributes ignore their arguments and do nothing here; in Unity they shape the
	/// inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute(int lines = 3) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	/// <summary>
	/// Ignored here; Unity adds the required component when a component with this attribute is
	/// added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	/// <summary>
	/// The phone's Java classes that the scripts reach: intents and URIs for sharing, the activity that starts
	/// them and its vibrator. Anything else throws, as a missing Java class does.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		internal readonly Dictionary<string, object> extras = new Dictionary<string, object>();
		internal string action, type, text;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (className != "android.content.Intent") throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			this.className = className;
		}
		protected AndroidJavaObject(string className, string text) { this.className = className; this.text = text; }

		public void Call(string methodName, params object[] args) => Call<AndroidJavaObject>(methodName, args);
		public T Call<T>(string methodName, params object[] args)
		{
			object result = null;
			switch (className + "." + methodName)
			{
				case "android.content.Intent.setAction": action = (string)args[0]; result = this; break;
				case "android.content.Intent.setType": type = (string)args[0]; result = this; break;
				case "android.content.Intent.putExtra": extras[(string)args[0]] = args[1]; result = this; break;
				case "activity.startActivity":
					var intent = (AndroidJavaObject)args[0];
					Debug.Log("startActivity " + intent.action + " type " + intent.type + " " + string.Join(", ", intent.extras.Select(e => e.Key + "=" + e.Value)));
					break;
				case "activity.getSystemService": result = new AndroidJavaObject((string)args[0], (string)null); break;
				case "vibrator.vibrate": Debug.Log("vibrate " + args[0] + " ms"); break;
				default: throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
			}
			return (T)result;
		}

		public T GetStatic<T>(string fieldName)
		{
			object result = (className + "." + fieldName) switch
			{
				"android.content.Intent.ACTION_SEND" => "android.intent.action.SEND",
				"android.content.Intent.EXTRA_STREAM" => "android.intent.extra.STREAM",
				"android.content.Intent.EXTRA_TEXT" => "android.intent.extra.TEXT",
				"com.unity3d.player.UnityPlayer.currentActivity" => new AndroidJavaObject("activity", (string)null),
				_ => throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName),
			};
			return (T)result;
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (className + "." + methodName != "android.net.Uri.parse") throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
			return (T)(object)new AndroidJavaObject("android.net.Uri", (string)args[0]);
		}

		public override string ToString() => text ?? className;
		/// <summary>
		/// Empty; Unity releases the Java object reference here.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(Known(className), (string)null) { }
		static string Known(string name) => name == "android.content.Intent" || name == "android.net.Uri" || name == "com.unity3d.player.UnityPlayer"
			? name : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
	}
}
