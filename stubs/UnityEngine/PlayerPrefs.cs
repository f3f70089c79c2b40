// Stand-in for the Unity engine's PlayerPrefs (plain, not the engine): kept as JSON in FilePath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in a JSON file at FilePath, unlike Unity, which uses each platform's own store,
		/// such as the registry on Windows.
		/// </summary>
		public static string FilePath = "playerprefs.json";

		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
		}

		static Store store;
		static Store S => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

		internal static void Unload() => store = null;

		public static int GetInt(string key, int defaultValue = 0) => S.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => S.Floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static void SetInt(string key, int value) { S.Floats.Remove(key); S.Ints[key] = value; }
		public static void SetFloat(string key, float value) { S.Ints.Remove(key); S.Floats[key] = value; }
		public static bool HasKey(string key) => S.Ints.ContainsKey(key) || S.Floats.ContainsKey(key);
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
	}
}
