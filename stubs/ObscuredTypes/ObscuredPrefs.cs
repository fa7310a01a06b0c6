// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs: saved values kept in
// UnityEngine.PlayerPrefs as plain strings under the same key (no encryption).
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Every value is written with PlayerPrefs.SetString in invariant text: ints, longs and floats as numbers,
	/// bools as "1"/"0", colours as "r,g,b,a" bytes. A missing or unreadable value gives the default.
	/// </summary>
	public static class ObscuredPrefs
	{
		private static string Read(string key)
		{
			return PlayerPrefs.GetString(key, null);
		}

		private static void Write(string key, string value)
		{
			// Writes plain text under the key as given, while Anti-Cheat Toolkit encrypts stored
			// values, so saves made by either cannot be read by the other.
			PlayerPrefs.SetString(key, value);
		}

		public static bool HasKey(string key)
		{
			return Read(key) != null;
		}

		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		public static void SetInt(string key, int value)
		{
			Write(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int result;
			// Text that fails to parse quietly gives the default; no tamper check runs and no
			// detection event fires, unlike Anti-Cheat Toolkit.
			return int.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetLong(string key, long value)
		{
			Write(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static long GetLong(string key, long defaultValue)
		{
			long result;
			return long.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Write(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float result;
			return float.TryParse(Read(key), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetBool(string key, bool value)
		{
			Write(key, value ? "1" : "0");
		}

		public static bool GetBool(string key)
		{
			return GetBool(key, false);
		}

		public static bool GetBool(string key, bool defaultValue)
		{
			string s = Read(key);
			if (s == "1") return true;
			if (s == "0") return false;
			return defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Write(key, value);
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string s = Read(key);
			return s ?? defaultValue;
		}

		public static void SetColor(string key, Color32 value)
		{
			Write(key, value.r + "," + value.g + "," + value.b + "," + value.a);
		}

		public static Color32 GetColor(string key, Color32 defaultValue)
		{
			string s = Read(key);
			if (s == null) return defaultValue;
			string[] parts = s.Split(',');
			byte r, g, b, a;
			if (parts.Length != 4
				|| !byte.TryParse(parts[0], out r) || !byte.TryParse(parts[1], out g)
				|| !byte.TryParse(parts[2], out b) || !byte.TryParse(parts[3], out a))
				return defaultValue;
			return new Color32(r, g, b, a);
		}
	}
}
