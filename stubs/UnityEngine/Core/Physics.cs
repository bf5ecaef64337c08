// Stand-in for UnityEngine (the Unity engine): Physics.Raycast against enabled BoxColliders (ray vs oriented box in the collider's space), Ray, RaycastHit, Collider, BoxCollider.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get => _direction; set => _direction = value.normalized; }
		public Vector3 GetPoint(float distance) => origin + _direction * distance;
		public override string ToString() => "Origin: " + origin + ", Dir: " + _direction;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		internal static readonly List<BoxCollider> _all = new List<BoxCollider>();
		public BoxCollider() { _all.Add(this); }
		public Vector3 size { get; set; } = Vector3.one;

		// Distance along the ray to the box, if hit: the slab test in the collider's local space (an affine map keeps the ray parameter).
		internal bool Intersect(Ray ray, out float distance)
		{
			var t = transform;
			var o = t.InverseTransformPoint(ray.origin);
			var d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float min = -size[i] * 0.5f, max = size[i] * 0.5f;
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < min || o[i] > max) return false; continue; }
				float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
				if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMax < 0f) return false;
			// A ray that starts inside the box hits it at distance 0 here, whereas Unity's raycast
			// skips a collider that holds the ray's origin.
			distance = tMin >= 0f ? tMin : 0f;
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			bool found = false;
			BoxCollider._all.RemoveAll(c => c._destroyed);
			foreach (var c in BoxCollider._all)
			{
				// Only the object's activity and its layer are checked; Unity also skips a
				// disabled collider, which this stub's Collider cannot be.
				if (!c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.Intersect(ray, out var dist) || dist > maxDistance) continue;
				if (found && dist >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit { point = ray.GetPoint(dist), distance = dist, collider = c };
			}
			return found;
		}
	}
}
