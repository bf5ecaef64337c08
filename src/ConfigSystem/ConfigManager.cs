// The maker's config: values from the game's config file (Resources/config) where it holds the key, else the caller's default.
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ConfigSystem
{
	public class ConfigManager : Singleton<ConfigManager>
	{
		protected const string _configPath = "config";

		protected JObject _config;

		protected JObject config
		{
			get
			{
				// The config is parsed on first lookup; a missing asset gives an empty object, so
				// every lookup returns its default.
				if (_config == null)
				{
					TextAsset configAsset = Resources.Load<TextAsset>(_configPath);
					_config = configAsset != null ? JObject.Parse(configAsset.text) : new JObject();
				}

				return _config;
			}
		}

		public bool Bool(string key, bool defaultValue = false)
		{
			return Value(key, defaultValue);
		}

		public int Int(string key, int defaultValue)
		{
			return Value(key, defaultValue);
		}

		public float Float(string key, float defaultValue)
		{
			return Value(key, defaultValue);
		}

		public string String(string key, string defaultValue)
		{
			return Value(key, defaultValue);
		}

		public UnityEngine.Color Color(string key, string defaultValue)
		{
			// The default is given as an HTML colour string and goes through the same conversion
			// as a configured value.
			return String(key, defaultValue).FromHTML();
		}

		public UnityEngine.Vector2 Vector2(string key, UnityEngine.Vector2 defaultValue)
		{
			return Value(key, defaultValue);
		}

		public UnityEngine.Vector3 Vector3(string key, UnityEngine.Vector3 defaultValue = default(UnityEngine.Vector3))
		{
			return Value(key, defaultValue);
		}

		// Vectors are held as {x, y, z}.
		protected T Value<T>(string key, T defaultValue)
		{
			JToken token;

			// JObject.TryGetValue matches the whole key against top-level properties only, so a
			// dotted key like "loop.resyncThreshold" is one flat name, not a path.
			if (!config.TryGetValue(key, out token))
			{
				return defaultValue;
			}

			// A key that is present is always converted, even when it holds null or another type;
			// the default is used only when the key is absent.
			return token.ToObject<T>();
		}
	}
}
