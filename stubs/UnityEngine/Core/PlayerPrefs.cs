// Stand-in for UnityEngine (the Unity engine): PlayerPrefs kept in a JSON file at PlayerPrefs.path, written through on every change so progress survives a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string _path, _loadedPath;
		static DateTime _stamp;
		static Dictionary<string, object> _data = new Dictionary<string, object>();

		// Setting it switches to that file (read on next use).
		public static string path
		{
			get => _path ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			set { _path = value; _loadedPath = null; }
		}

		// Reads the file again if it is not the one loaded or it was changed or removed by someone else.
		static Dictionary<string, object> Data()
		{
			var p = path;
			var stamp = File.Exists(p) ? File.GetLastWriteTimeUtc(p) : DateTime.MinValue;
			if (p == _loadedPath && stamp == _stamp) return _data;
			_data = stamp == DateTime.MinValue ? new Dictionary<string, object>()
				: JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(p)) ?? new Dictionary<string, object>();
			_loadedPath = p; _stamp = stamp;
			return _data;
		}

		static void Write()
		{
			var p = path;
			var dir = Path.GetDirectoryName(p);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(p, JsonConvert.SerializeObject(_data, Formatting.Indented));
			_loadedPath = p; _stamp = File.GetLastWriteTimeUtc(p);
		}

		static void Set(string key, object value) { Data()[key] = value; Write(); }

		public static void SetInt(string key, int value) => Set(key, (long)value);
		public static void SetFloat(string key, float value) => Set(key, (double)value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue) => Data().TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Data().TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
		public static string GetString(string key) => Data().TryGetValue(key, out var v) && v is string s ? s : "";
		public static bool HasKey(string key) => Data().ContainsKey(key);
		public static void DeleteAll() { Data().Clear(); Write(); }
	}
}
