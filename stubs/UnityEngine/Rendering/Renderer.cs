// Stand-in for UnityEngine (the Unity engine): Renderer and its kinds (mesh, sprite, trail, line, particle, sprite mask) and MeshFilter, holders of the values they are given (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] _sharedMaterials = new Material[0];
		[System.NonSerialized] bool _instanced; // a copy shares the shared material until it reads its own, as in Unity
		readonly MaterialPropertyBlock _block = new MaterialPropertyBlock();

		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
			set { _sharedMaterials = new[] { value }; _instanced = false; }
		}

		// as in Unity, reading material gives this renderer its own copy of the shared material
		public Material material
		{
			get { return materials[0]; }
			set { sharedMaterial = value; _instanced = true; }
		}
		public Material[] materials
		{
			get
			{
				if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[] { null };
				if (!_instanced)
				{
					for (int i = 0; i < _sharedMaterials.Length; i++)
						_sharedMaterials[i] = _sharedMaterials[i] != null ? new Material(_sharedMaterials[i]) { name = _sharedMaterials[i].name + " (Instance)" } : new Material(Shader.Find("Standard"));
					_instanced = true;
				}
				return (Material[])_sharedMaterials.Clone();
			}
			set { _sharedMaterials = (Material[])value.Clone(); _instanced = true; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) => _block.CopyFrom(properties);
		public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(_block);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class SpriteMask : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> _positions = new List<Vector3>();
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float widthMultiplier { get; set; } = 1f;
		public int positionCount
		{
			get => _positions.Count;
			set { while (_positions.Count > value) _positions.RemoveAt(_positions.Count - 1); while (_positions.Count < value) _positions.Add(Vector3.zero); }
		}
		public void SetPosition(int index, Vector3 position) => _positions[index] = position;
	}

	public class ParticleSystemRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh _mesh;
		public Mesh mesh { get => _mesh ??= new Mesh(); set => _mesh = value; }
	}
}
