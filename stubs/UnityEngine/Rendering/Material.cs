// Stand-in for UnityEngine (the Unity engine): Material, MaterialPropertyBlock and Shader, holders of the shader values they are given (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name)
		{
			lock (_ids) { if (!_ids.TryGetValue(name, out var id)) _ids[name] = id = _ids.Count + 1; return id; }
		}
	}

	// shader property values by property id, shared by Material and MaterialPropertyBlock
	public class ShaderValues
	{
		internal Dictionary<int, object> values = new Dictionary<int, object>();

		T Get<T>(int id) => values.TryGetValue(id, out var v) && v is T t ? t : default;
		public bool HasProperty(string name) => values.ContainsKey(Shader.PropertyToID(name));
		public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
		public void SetColor(int id, Color value) => values[id] = value;
		public Color GetColor(string name) => Get<Color>(Shader.PropertyToID(name));
		public Color GetColor(int id) => Get<Color>(id);
		public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
		public void SetFloat(int id, float value) => values[id] = value;
		public float GetFloat(string name) => Get<float>(Shader.PropertyToID(name));
		public float GetFloat(int id) => Get<float>(id);
		public void SetInt(string name, int value) => SetFloat(name, value);
		public int GetInt(string name) => (int)GetFloat(name);
		public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;
		public Vector4 GetVector(string name) => Get<Vector4>(Shader.PropertyToID(name));
		public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
		public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
	}

	public class MaterialPropertyBlock : ShaderValues
	{
		public bool isEmpty => values.Count == 0;
		internal void CopyFrom(MaterialPropertyBlock other) { values.Clear(); foreach (var kv in other.values) values[kv.Key] = kv.Value; }
	}

	public class Material : Object
	{
		readonly ShaderValues _values = new ShaderValues();
		readonly HashSet<string> _keywords = new HashSet<string>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			foreach (var kv in source._values.values) _values.values[kv.Key] = kv.Value;
			_keywords.UnionWith(source._keywords);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public void SetColor(string name, Color value) => _values.SetColor(name, value);
		public Color GetColor(string name) => _values.GetColor(name);
		public void SetFloat(string name, float value) => _values.SetFloat(name, value);
		public void SetTexture(string name, Texture value) => _values.SetTexture(name, value);
		public Texture GetTexture(string name) => _values.GetTexture(name);

	}
}
