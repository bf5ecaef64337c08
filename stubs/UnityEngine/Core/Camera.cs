// Stand-in for UnityEngine (the Unity engine): Camera: main camera lookup by tag, projection settings, and a pinhole model for screen <-> world (ScreenPointToRay).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> _all = new List<Camera>();
		public Camera() { _all.Add(this); }

		public static Camera main
		{
			get
			{
				_all.RemoveAll(c => c._destroyed);
				foreach (var c in _all) if (c._live && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect { get => _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; set => _aspect = value; }
		float _aspect;

		// Camera-space offset (x right, y up, z forward) of a screen point at depth z.
		Vector3 ScreenToLocal(Vector3 p)
		{
			float x = p.x / Screen.width * 2f - 1f, y = p.y / Screen.height * 2f - 1f;
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(x * tan * aspect * p.z, y * tan * p.z, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var t = transform;
			var near = t.position + t.rotation * ScreenToLocal(new Vector3(position.x, position.y, nearClipPlane));
			var far = t.position + t.rotation * ScreenToLocal(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}
}
