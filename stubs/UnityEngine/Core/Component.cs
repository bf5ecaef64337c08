// Stand-in for UnityEngine (the Unity engine): Component (attached to a GameObject) and Behaviour (enabled toggles OnEnable/OnDisable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _live, _started, _startQueued;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?._transform;
		public override string name { get => _gameObject?.name; set => _gameObject.name = value; }
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
		internal virtual bool lifeEnabled => true;

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
		public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; Simulation.Refresh(this); }
		}
		public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
		internal override bool lifeEnabled => _enabled;
	}
}
