// Part of the engine stand-in (UnityEngine): PlayerPrefs kept as a JSON file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keys and values live in memory and are written to "PlayerPrefs.json" by Save (and on
	/// Application.Quit). The file is read on first use, and read again whenever
	/// persistentDataPath names another folder, so a new folder is a first launch.
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// Unity keeps prefs in a per-platform store, such as the Windows registry or a macOS
		/// plist, and not in a JSON file under persistentDataPath.
		/// </summary>
		private const string FileName = "PlayerPrefs.json";
		private static Dictionary<string, object> s_Values;
		private static string s_Folder;

		static PlayerPrefs()
		{
			Application.quitting += () => { if (s_Values != null) Save(); };
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				string folder = Application.persistentDataPath;
				if (s_Values == null || s_Folder != folder)
				{
					s_Folder = folder;
					s_Values = Read(Path.Combine(folder, FileName));
				}
				return s_Values;
			}
		}

		private static Dictionary<string, object> Read(string file)
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(file)) return values;
			try
			{
				JObject root = JObject.Parse(File.ReadAllText(file));
				foreach (var pair in root)
				{
					switch (pair.Value.Type)
					{
						case JTokenType.Integer: values[pair.Key] = (int)(long)pair.Value; break;
						case JTokenType.Float: values[pair.Key] = (float)(double)pair.Value; break;
						case JTokenType.String: values[pair.Key] = (string)pair.Value; break;
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message);
			}
			return values;
		}

		public static void Save()
		{
			Dictionary<string, object> values = Values;
			string file = Path.Combine(s_Folder, FileName);
			string tmp = file + ".tmp";
			File.WriteAllText(tmp, JsonConvert.SerializeObject(values, Formatting.Indented));
			File.Move(tmp, file, true);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}
	}
}
