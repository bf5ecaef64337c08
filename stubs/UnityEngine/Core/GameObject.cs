// Stand-in for UnityEngine (the Unity engine): GameObject: components, activation, hierarchy search, tags and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal readonly bool _scene;
		internal bool _destroying;

		public GameObject() : this("New Game Object") { }
		/// <summary>
		/// While Resources is building a prefab, new objects stay out of the scene; in Unity a new
		/// GameObject always joins the active scene.
		/// </summary>
		public GameObject(string name) : this(name, Resources._buildingPrefab == 0) { }
		internal GameObject(string name, bool scene)
		{
			_name = name;
			_scene = scene;
			Attach(new Transform());
			if (scene) Simulation.Register(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _scene && !_destroyed && _activeSelf && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);
		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			Simulation.RefreshTree(this);
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			if (c is Transform t) _transform = t;
			_components.Add(c);
			if (_scene) Simulation.Register(c);
		}

		internal Transform ReplaceTransform(Type type)
		{
			var old = _transform;
			if (type.IsInstanceOfType(old)) return old;
			var t = (Transform)Activator.CreateInstance(type, true);
			t._gameObject = this;
			t._localPosition = old._localPosition; t._localRotation = old._localRotation; t._localScale = old._localScale;
			t._parent = old._parent;
			t._children.AddRange(old._children);
			foreach (var child in t._children) child._parent = t;
			if (t._parent != null) t._parent._children[t._parent._children.IndexOf(old)] = t;
			_components[_components.IndexOf(old)] = t;
			_transform = t;
			old._destroyed = true;
			if (_scene) Simulation.Register(t);
			return t;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Wiring.Wire(c);
			Simulation.Refresh(c);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in _components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) { foreach (var c in _components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

		// Objects searched by the InChildren calls: this one and its descendants, skipping inactive ones unless asked.
		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !(_scene ? activeInHierarchy : _activeSelf)) yield break;
			var stack = new Stack<GameObject>();
			stack.Push(this);
			while (stack.Count > 0)
			{
				var go = stack.Pop();
				yield return go;
				var children = go._transform._children;
				for (int i = children.Count - 1; i >= 0; i--)
					if (includeInactive || children[i]._gameObject._activeSelf) stack.Push(children[i]._gameObject);
			}
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) { foreach (var go in Descendants(includeInactive)) { var c = go.GetComponent<T>(); if (c != null) return c; } return default; }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Descendants(includeInactive).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(go => go._components.OfType<T>()).ToArray();

		IEnumerable<GameObject> Ancestors() { for (var t = _transform; t != null; t = t._parent) yield return t._gameObject; }
		/// <summary>
		/// Inactive ancestors are searched too; Unity's call without includeInactive returns only
		/// components on active objects.
		/// </summary>
		public T GetComponentInParent<T>() { foreach (var go in Ancestors()) { var c = go.GetComponent<T>(); if (c != null) return c; } return default; }
	}
}
