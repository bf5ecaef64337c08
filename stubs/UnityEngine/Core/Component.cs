// Stand-in for UnityEngine (the Unity engine): Component (attached to a GameObject) and Behaviour (enabled toggles OnEnable/OnDisable).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _live, _started, _startQueued;

		public GameObject gameObject => _gameObject;
		/// <summary>
		/// A component with no owner object gives null for transform and name here; in Unity every
		/// component belongs to a GameObject.
		/// </summary>
		public Transform transform => _gameObject?._transform;
		public override string name { get => _gameObject?.name; set => _gameObject.name = value; }
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
		internal virtual bool lifeEnabled => true;

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; Simulation.Refresh(this); }
		}
		internal override bool lifeEnabled => _enabled;
	}
}
