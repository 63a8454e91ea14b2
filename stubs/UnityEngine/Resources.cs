// Stand-in for UnityEngine's Resources, TextAsset and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = Array.Empty<byte>();
		public TextAsset() { }
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
	}

	/// <summary>
	/// Finds assets under Resources/ beside the program: a view file (path.view) gives a prefab template; path.xml,
	/// .txt, .json or .bytes give a TextAsset; art types and a GameObject path with no view give a blank placeholder.
	/// </summary>
	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes" };
		static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string file = Path.Combine(Root, path);
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in textExtensions)
					if (File.Exists(file + ext)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + ext));
			if (type == typeof(TextAsset)) return null;

			bool component = typeof(Component).IsAssignableFrom(type);
			if (type == typeof(Object) || type == typeof(GameObject) || component)
			{
				GameObject prefab = View.Load(path);
				if (prefab != null) return component ? prefab.GetComponent(type) : prefab;
			}
			if (type.IsAbstract || !component && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			if (type == typeof(Object)) type = typeof(GameObject);
			// In this stub a path with no asset still gives a blank object for art and GameObject
			// types, cached per path and type, unlike Unity, where Resources.Load returns null
			// when nothing is found.
			if (placeholders.TryGetValue((path, type), out Object cached)) return cached;

			// A blank stand-in for art (and for a prefab that has no view).
			string name = Path.GetFileName(path);
			Object placeholder;
			if (type == typeof(GameObject) || component)
			{
				if (type == typeof(GameObject)) Console.Error.WriteLine("no view for " + path);
				var go = new GameObject(name, true);
				placeholder = component ? go.AddComponent(type) : go;
			}
			else
			{
				placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = name;
			}
			placeholders[(path, type)] = placeholder;
			return placeholder;
		}

		/// <summary>
		/// This stub unloads nothing and returns an operation that is already done, unlike Unity,
		/// which unloads unused assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	/// <summary>Kept in a JSON file in Application.persistentDataPath, read at first use, written on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		internal sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		internal static Store store;

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static Store Prefs
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
				return store;
			}
		}

		public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Prefs.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { DeleteKey(key); Prefs.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); Prefs.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Prefs.strings[key] = value ?? ""; }
		public static void DeleteKey(string key) { Prefs.ints.Remove(key); Prefs.floats.Remove(key); Prefs.strings.Remove(key); }
		public static void DeleteAll() => store = new Store();
		public static void Save()
		{
			if (store != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
			DeviceClock.Save();
		}
	}
}
