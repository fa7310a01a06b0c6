// Stand-in for Smart Localization's SmartLocalization.LanguageManager: reads the game's string tables
// Application.dataPath/Data/Strings/<code>.txt (one key=value per line, "\n" = newline, # = comment).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
	/// <summary>
	/// Singleton on its own kept object, created on first use with the "en" table loaded.
	/// </summary>
	public class LanguageManager : MonoBehaviour
	{
		private static LanguageManager instance;

		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "LanguageManager";
					DontDestroyOnLoad(go);
					instance = go.AddComponent<LanguageManager>();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		/// <summary>Loads the table of the given language code ("en", "ru"); an unknown code keeps the current one.</summary>
		public void ChangeLanguage(string code)
		{
			string path = Path.Combine(Application.dataPath, "Data", "Strings", code + ".txt");
			if (!File.Exists(path))
			{
				Debug.LogError("LanguageManager: no string table for language " + code);
				return;
			}
			Dictionary<string, string> table = new Dictionary<string, string>();
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.TrimEnd('\r');
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				int eq = line.IndexOf('=');
				if (eq <= 0)
					continue;
				table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
			texts = table;
		}

		/// <summary>The text for the key in the loaded language, or null when the table has no such key.</summary>
		public string GetTextValue(string key)
		{
			string value;
			if (key != null && texts.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
