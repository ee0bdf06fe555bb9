// Stand-in for UnityEngine.PlayerPrefs (Unity's engine can't be had here): ints, floats and strings by key,
// kept in PlayerPrefs.json in Application.persistentDataPath and written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store = new Store();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
		}

		/// <summary>
		/// Only this, the setters and the deletes write the file here, while Unity keeps changes in
		/// memory and writes them on Save or when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Store));
		}

		static void Remove(string key)
		{
			s_Store.Ints.Remove(key);
			s_Store.Floats.Remove(key);
			s_Store.Strings.Remove(key);
		}

		public static bool HasKey(string key)
		{
			return s_Store.Ints.ContainsKey(key) || s_Store.Floats.ContainsKey(key) || s_Store.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			s_Store = new Store();
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			s_Store.Ints[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue)
		{
			int n;
			return s_Store.Ints.TryGetValue(key, out n) ? n : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			s_Store.Floats[key] = value;
			Save();
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float f;
			return s_Store.Floats.TryGetValue(key, out f) ? f : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			s_Store.Strings[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue)
		{
			string str;
			return s_Store.Strings.TryGetValue(key, out str) ? str : defaultValue;
		}
	}
}
