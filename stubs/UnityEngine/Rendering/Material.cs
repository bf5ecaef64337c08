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
		public bool HasProperty(int id) => values.ContainsKey(id);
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
		public void SetVector(int id, Vector4 value) => values[id] = value;
		public Vector4 GetVector(string name) => Get<Vector4>(Shader.PropertyToID(name));
		public Vector4 GetVector(int id) => Get<Vector4>(id);
		public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
		public void SetTexture(int id, Texture value) => values[id] = value;
		public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
		public Texture GetTexture(int id) => Get<Texture>(id);
	}

	public class MaterialPropertyBlock : ShaderValues
	{
		public bool isEmpty => values.Count == 0;
		public void Clear() => values.Clear();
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
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public bool HasProperty(string name) => _values.HasProperty(name);
		public void SetColor(string name, Color value) => _values.SetColor(name, value);
		public void SetColor(int id, Color value) => _values.SetColor(id, value);
		public Color GetColor(string name) => _values.GetColor(name);
		public Color GetColor(int id) => _values.GetColor(id);
		public void SetFloat(string name, float value) => _values.SetFloat(name, value);
		public void SetFloat(int id, float value) => _values.SetFloat(id, value);
		public float GetFloat(string name) => _values.GetFloat(name);
		public float GetFloat(int id) => _values.GetFloat(id);
		public void SetInt(string name, int value) => _values.SetInt(name, value);
		public int GetInt(string name) => _values.GetInt(name);
		public void SetVector(string name, Vector4 value) => _values.SetVector(name, value);
		public Vector4 GetVector(string name) => _values.GetVector(name);
		public void SetTexture(string name, Texture value) => _values.SetTexture(name, value);
		public Texture GetTexture(string name) => _values.GetTexture(name);

		public string[] shaderKeywords { get { var a = new string[_keywords.Count]; _keywords.CopyTo(a); return a; } set { _keywords.Clear(); if (value != null) _keywords.UnionWith(value); } }
		public void EnableKeyword(string keyword) => _keywords.Add(keyword);
		public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
	}
}
