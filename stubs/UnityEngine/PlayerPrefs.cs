// Stand-in for Unity's PlayerPrefs (UnityEngine): one file that lasts between runs, at the path in the environment
// variable PLAYERPREFS, else in the user's home folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string loadedPath;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values()
		{
			string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
			if (string.IsNullOrEmpty(path))
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json");
			if (path != loadedPath)
			{
				loadedPath = path;
				values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
			}
			return values;
		}

		/// <summary>
		/// Every set writes the whole file at once, while Unity writes preferences to disk on quit
		/// or when PlayerPrefs.Save is called.
		/// </summary>
		static void Set(string key, string value)
		{
			Values()[key] = value;
			File.WriteAllText(loadedPath, JsonSerializer.Serialize(values));
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static int GetInt(string key) { return Values().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
		public static string GetString(string key) { return Values().TryGetValue(key, out string v) ? v : ""; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
	}
}
