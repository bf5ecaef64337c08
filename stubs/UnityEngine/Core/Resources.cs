// Stand-in for UnityEngine (the Unity engine): Resources: TextAsset from <root>/<path>.json, prefabs stood in by cached GameObjects holding the component (or its subclass named by the path) and the content listed at their path, other assets as named holders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		internal static int _buildingPrefab;
		static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type type)
		{
			var last = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset))
			{
				var file = Path.Combine(root, path + ".json");
				if (!File.Exists(file))
				{
					var dir = Path.GetDirectoryName(file);
					file = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*").FirstOrDefault() : null;
				}
				return file == null ? null : new TextAsset(File.ReadAllText(file)) { _name = last };
			}
			if (_cache.TryGetValue((path, type), out var cached) && cached) return cached;
			Object asset;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				// A UI prefab's own script: the MonoBehaviour named the last part if it ends in "UI", else the last part + "UI" (Level/UI/LevelEnd -> LevelEndUI).
				var own = Subclass(last.EndsWith("UI") ? last : last + "UI", typeof(MonoBehaviour));
				// Where the path names no subclass, the subclass that the own script holds (LevelTutorialStartUI's LevelStartUIBlock).
				var actual = type == typeof(GameObject) ? null : Subclass(last + type.Name, type)
					?? own?.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.FieldType).FirstOrDefault(t => t != type && !t.IsAbstract && type.IsAssignableFrom(t))
					?? (type.IsAbstract ? null : type);
				if (type != typeof(GameObject) && actual == null) return null;
				_buildingPrefab++;
				try
				{
					var go = new GameObject(last);
					asset = actual == null ? go : actual == typeof(Transform) ? go.transform : go.AddComponent(actual);
					// The own script, unless the prefab already holds it; a field of it typed as the main component gets it back.
					if (own != null && go.GetComponentInChildren(own, true) == null) Wiring.Under(asset, () => go.AddComponent(own));
					// Add-ons of the prefab, each on a child object: each MonoBehaviour named actual.Name + suffix with a serialized field of that type which the prefab does not already hold (GameLead -> GameLeadAutoPlay, its field set to the GameLead).
					if (asset is Component main)
						foreach (var addOn in AddOns(actual))
							if (go.GetComponentInChildren(addOn, true) == null)
							{
								var child = new GameObject(addOn.Name);
								child.transform.SetParent(go.transform, false);
								Wiring.Under(main, () => child.AddComponent(addOn));
							}
					PlaceContent(go, path);
					if (type == typeof(GameObject)) asset = go;
				}
				finally { _buildingPrefab--; }
			}
			else
			{
				if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
				asset = (Object)Activator.CreateInstance(type, true);
				asset._name = last;
			}
			return _cache[(path, type)] = asset;
		}

		// The objects the editor placed in a prefab, where Resources holds a list of them at the prefab's path: each under the named
		// child (or the root), holding the components named, with their public fields set, on the layer given; an entry with no
		// parent that names a child the prefab already holds sets that child.
		static void PlaceContent(GameObject prefab, string path)
		{
			var content = Load<TextAsset>(path);
			if (content == null) return;
			foreach (JObject entry in JArray.Parse(content.text))
			{
				var parentName = (string)entry["parent"];
				var placed = parentName == null ? prefab.transform.Find((string)entry["name"]).gameObject : new GameObject((string)entry["name"]);
				if (parentName != null) placed.transform.SetParent(parentName == "" ? prefab.transform : prefab.transform.Find(parentName), false);
				placed.layer = (int?)entry["layer"] ?? placed.layer;
				foreach (var component in ((JObject)entry["components"] ?? new JObject()).Properties())
					JsonConvert.PopulateObject(component.Value.ToString(), placed.AddComponent(AllTypes().First(t => t.FullName == component.Name)));
			}
		}

		static readonly Dictionary<(string, Type), Type> _subclasses = new Dictionary<(string, Type), Type>();
		static Type Subclass(string name, Type baseType)
		{
			if (_subclasses.TryGetValue((name, baseType), out var found)) return found;
			return _subclasses[(name, baseType)] = Find(name, baseType);
		}
		static Type Find(string name, Type baseType) => AllTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract && baseType.IsAssignableFrom(t));

		static readonly Dictionary<Type, Type[]> _addOns = new Dictionary<Type, Type[]>();
		static Type[] AddOns(Type type)
		{
			if (_addOns.TryGetValue(type, out var found)) return found;
			// The type's own name, or a base class's of the same assembly (SinglePlayerGameSong -> GameSongAutoSize, its field a GameSong).
			var names = new List<string>();
			for (var b = type; b != null && b.Assembly == type.Assembly && !b.IsGenericType; b = b.BaseType) names.Add(b.Name);
			return _addOns[type] = AllTypes().Where(t => names.Any(n => t.Name.StartsWith(n) && t.Name != n) && t != type && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t)
				&& t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => Object.IsSerialized(f) && typeof(Component).IsAssignableFrom(f.FieldType)
					&& names.Any(n => f.FieldType.Name.StartsWith(n)) && f.FieldType.IsAssignableFrom(type))).ToArray();
		}

		static Type[] _types;
		static int _assemblies;
		static Type[] AllTypes()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (_types != null && assemblies.Length == _assemblies) return _types;
			_assemblies = assemblies.Length;
			return _types = assemblies.SelectMany(a =>
			{
				try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
			}).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
		internal static void ClearCache() => _cache.Clear();
	}

	public class TextAsset : Object
	{
		readonly string _text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _text = text; }
		public string text => _text;
		public override string ToString() => _text;
	}
}
