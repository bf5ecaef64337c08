// Stand-in for UnityEngine (the Unity engine): Mesh, a holder of the geometry it is given (normals worked out from it as Unity does).
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];

		public void RecalculateNormals()
		{
			var n = new Vector3[_vertices.Length];
			var t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				var face = Vector3.Cross(_vertices[t[i + 1]] - _vertices[t[i]], _vertices[t[i + 2]] - _vertices[t[i]]);
				n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
	}
}
