// Stand-in for the Unity engine: Application, Time, Debug, PlayerPrefs, settings classes, Resources, WWW and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The data folder: PlayerPrefs and the game's saves live here (set by EngineHost.Reset).</summary>
		public static string persistentDataPath { get; private set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

		internal static void Restart(string dataFolder)
		{
			persistentDataPath = dataFolder;
		}

		/// <summary>Sends OnApplicationQuit and saves PlayerPrefs; the host ends its loop.</summary>
		public static void Quit()
		{
			EngineHost.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			Console.Out.WriteLine("Application.Quit");
		}

		/// <summary>
		/// Only prints the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		/// <summary>One FixedUpdate a frame, so it equals deltaTime.</summary>
		public static float fixedDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			// fixedDeltaTime follows the scaled frame step here, so with dt 0.1 and timeScale 0.5
			// both become 0.05. In Unity it is a separate, settable fixed step, 0.02 s by default,
			// that timeScale does not change.
			deltaTime = fixedDeltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Restart()
		{
			deltaTime = fixedDeltaTime = time = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	/// <summary>One line each on standard output; warnings and errors are prefixed.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }

		/// <summary>The exception's type, message and first stack line.</summary>
		public static void LogException(Exception e)
		{
			string stack = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
			Console.Out.WriteLine("Error: " + e.GetType().Name + ": " + e.Message + stack);
		}
	}

	/// <summary>Kept in memory; written to PlayerPrefs.txt in the data folder on Save and on Quit, read back by
	/// EngineHost.Reset. One "type key value" line per key, tab-separated, escaped.</summary>
	public class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static void DeleteAll() { values.Clear(); }
		internal static IEnumerable<KeyValuePair<string, object>> All() { return new Dictionary<string, object>(values); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;

		/// <summary>
		/// The fullscreen argument is ignored; Unity also switches the window mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed value, unlike Unity, which reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Starts at 2, while in Unity the starting level comes from the project's quality
		/// settings.
		/// </summary>
		static int level = 2;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public sealed class RenderSettings : Object
	{
		public static Color ambientSkyColor { get; set; }
		public static Color fogColor { get; set; }
		public static float fogEndDistance { get; set; }
		public static Material skybox { get; set; }

		/// <summary>
		/// Fixed defaults; in Unity these come from the loaded scene's lighting settings.
		/// </summary>
		internal static void Restart()
		{
			ambientSkyColor = new Color(0.212f, 0.227f, 0.259f);
			fogColor = new Color(0.5f, 0.5f, 0.5f);
			fogEndDistance = 300f;
			skybox = null;
		}
	}

	/// <summary>No remote server: Updated and Completed are never raised and GetString gives the default.</summary>
	public class RemoteSettings
	{
		public delegate void UpdatedEventHandler();
		public static event UpdatedEventHandler Updated;
		public static event Action<bool, bool, int> Completed;
		public static string GetString(string key, string defaultValue) { return defaultValue; }
		internal static void Restart() { Updated = null; Completed = null; }
	}

	/// <summary>Asks EngineHost.ResourceLoader; null when there is none.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path, typeof(Object)); }
	}

	/// <summary>No network I/O: done on the frame after it was made, with empty data and no error (an error
	/// when EngineHost.Offline).</summary>
	public class WWW : CustomYieldInstruction
	{
		readonly int frame;
		public WWW(string url) { frame = Time.frameCount; }

		public bool isDone { get { return Time.frameCount > frame; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return EngineHost.Offline ? "Cannot resolve destination host" : null; } }
		public Texture2D texture { get { return new Texture2D(8, 8); } }
		/// <summary>
		/// Empty body: the texture is left as it was, whereas Unity fills it with the downloaded
		/// image.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D texture) { }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		/// <summary>
		/// The header text is discarded; Unity keeps it in the attribute's header field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	/// <summary>AddComponent adds the named components first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
	}
}
