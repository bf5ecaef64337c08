// Stand-in for UnityEngine (the Unity engine): Transform: the parent-child hierarchy and local/world position, rotation and scale composed as Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
		public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
		public Vector3 localScale { get => _localScale; set => _localScale = value; }

		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		/// <summary>
		/// Parent and local scales are multiplied per axis, ignoring rotation, whereas Unity's
		/// lossyScale also accounts for rotation under a non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformPoint(Vector3 p)
		{
			var w = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
			return _parent == null ? w : _parent.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var l = _parent == null ? p : _parent.InverseTransformPoint(p);
			return Unscale(Quaternion.Inverse(_localRotation) * (l - _localPosition));
		}
		Vector3 Unscale(Vector3 v) => new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];
		public void SetParent(Transform parent) => SetParent(parent, true);
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			SetParentCore(parent, worldPositionStays);
			Simulation.RefreshTree(_gameObject);
		}
		internal void SetParentCore(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent) return;
			Vector3 p = position, s = lossyScale; Quaternion r = rotation;
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
			if (!worldPositionStays) return;
			position = p; rotation = r;
			var ps = parent == null ? Vector3.one : parent.lossyScale;
			_localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here, whereas Unity reorders root objects within
			// their scene.
			if (_parent == null) return;
			var list = _parent._children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				Transform found = null;
				foreach (var c in t._children) if (c._gameObject.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		// Live by index, as Unity's: children added during the loop are visited.
		public IEnumerator GetEnumerator() { for (int i = 0; i < _children.Count; i++) yield return _children[i]; }
	}
}
