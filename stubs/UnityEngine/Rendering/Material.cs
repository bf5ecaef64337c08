// Stand-in for UnityEngine (the Unity engine): Material, MaterialPropertyBlock and Shader, holders of the shader values they are given (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

		/// <summary>
		/// Any name gives a new Shader with that name, even a name no shader has, whereas Unity's
		/// Shader.Find returns null for an unknown name.
		/// </summary>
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
		public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
		public Color GetColor(string name) => Get<Color>(Shader.PropertyToID(name));
		public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
	}

	public class MaterialPropertyBlock : ShaderValues
	{
		internal void CopyFrom(MaterialPropertyBlock other) { values.Clear(); foreach (var kv in other.values) values[kv.Key] = kv.Value; }
	}

	public class Material : Object
	{
		readonly ShaderValues _values = new ShaderValues();

		public Material(Shader shader) { name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			foreach (var kv in source._values.values) _values.values[kv.Key] = kv.Value;
		}

		public void SetColor(string name, Color value) => _values.SetColor(name, value);
		public Color GetColor(string name) => _values.GetColor(name);
		public void SetFloat(string name, float value) => _values.SetFloat(name, value);

	}
}
