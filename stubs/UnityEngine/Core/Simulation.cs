// Stand-in for UnityEngine (the Unity engine): Simulation, our own API that does the engine's part: runs one frame (time, input, Start/Update/LateUpdate, coroutines, destroys) and resets the scene; also the life cycle by method name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Simulation
	{
		public static event Action onEarlyUpdate;
		public static event Action onUpdate;
		public static event Action onReset;
		public static event Action<Exception> onException;

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Component> _components = new List<Component>();
		static readonly List<Component> _pendingStart = new List<Component>();
		static readonly List<(Object obj, double due)> _destroyQueue = new List<(Object, double)>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static bool _dirty;
		internal static int _phase;

		public static void RunFrame(float deltaTime)
		{
			_phase = 1;
			try
			{
				Time.Advance(deltaTime);
				Input.Roll();
				UnityEngine.Networking.UnityWebRequest.Poll();
				onEarlyUpdate?.Invoke();
				RunStarts();
				// FixedUpdate runs at most once per frame here, and only when time has advanced;
				// Unity runs it on a fixed time step, zero or more times per frame.
				if (Time.deltaTime > 0f) Each("FixedUpdate");
				Each("Update");
				onUpdate?.Invoke();
				Coroutine.Resume(false);
				Each("LateUpdate");
				_phase = 3;
				Coroutine.Resume(true);
				ProcessDestroyQueue();
			}
			finally { _phase = 0; }
		}

		public static void Reset()
		{
			// Teardown callbacks may create objects: destroy until none is left.
			for (int pass = 0; pass < 10 && Roots().Count > 0; pass++)
				foreach (var go in Roots()) DestroyGameObject(go);
			_objects.Clear(); _components.Clear(); _pendingStart.Clear(); _destroyQueue.Clear();
			Coroutine.Reset();
			Time.Reset();
			Input.Reset();
			Resources.ClearCache();
			Camera._all.Clear();
			BoxCollider._all.Clear();
			Application.quitRequested = false;
			onReset?.Invoke();
		}

		// Calls a per-frame method on every live, started component whose type has it.
		static void Each(string name)
		{
			foreach (var c in _components.ToArray())
			{
				if (!c._live || !c._started) continue;
				var m = Method(c.GetType(), name);
				if (m == null) continue;
				try { m.Invoke(c, null); }
				catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			}
		}

		internal static void Register(GameObject go) => _objects.Add(go);
		internal static void Register(Component c) => _components.Add(c);

		internal static List<GameObject> Roots()
		{
			Compact();
			return _objects.Where(go => go._transform._parent == null).ToList();
		}
		internal static IEnumerable<GameObject> SceneInOrder() => Roots().SelectMany(root => root.Descendants(true)).ToList();

		static void Compact()
		{
			if (!_dirty) return;
			_dirty = false;
			_objects.RemoveAll(go => go._destroyed);
			_components.RemoveAll(c => c._destroyed);
		}

		// ---- life cycle ----
		internal static MethodInfo Method(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return _methods[(type, name)] = m;
		}

		internal static object Call(Component c, string name)
		{
			var m = Method(c.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(c, null); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
		}

		internal static void Report(Exception e)
		{
			Debug.LogException(e);
			onException?.Invoke(e);
		}

		// Brings one component in line with its object's activation: Awake once active, then OnEnable/OnDisable.
		internal static void Refresh(Component c)
		{
			if (c._destroyed || c._gameObject == null || !c._gameObject._scene) return;
			var go = c._gameObject;
			if (!go.activeInHierarchy && c is MonoBehaviour mb) Coroutine.Stop(mb, x => true);
			if (go.activeInHierarchy && !c._awoken)
			{
				c._awoken = true;
				Call(c, "Awake");
			}
			bool want = !c._destroyed && !go._destroying && go.activeInHierarchy && c.lifeEnabled;
			if (want && !c._live)
			{
				c._live = true;
				if (!c._started && !c._startQueued) { c._startQueued = true; _pendingStart.Add(c); }
				Call(c, "OnEnable");
			}
			else if (!want && c._live)
			{
				c._live = false;
				Call(c, "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject root)
		{
			foreach (var go in root.Descendants(true).ToArray())
				foreach (var c in go._components.ToArray()) Refresh(c);
		}

		static void RunStarts()
		{
			bool progress = true;
			while (progress)
			{
				progress = false;
				foreach (var c in _pendingStart.ToArray())
				{
					if (c._destroyed) { _pendingStart.Remove(c); continue; }
					if (!c._live || c._started) continue;
					c._started = true;
					_pendingStart.Remove(c);
					progress = true;
					var r = Call(c, "Start");
					if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				}
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float delay) => _destroyQueue.Add((obj, Time._time + delay));

		static void ProcessDestroyQueue()
		{
			while (true)
			{
				int i = _destroyQueue.FindIndex(d => d.due <= Time._time);
				if (i < 0) break;
				var obj = _destroyQueue[i].obj;
				_destroyQueue.RemoveAt(i);
				DestroyNow(obj);
			}
			Compact();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			switch (obj)
			{
				case GameObject go: DestroyGameObject(go); break;
				case Transform t: Debug.LogError("Can't destroy Transform component of '" + t.name + "'."); break;
				case Component c: DestroyComponent(c); break;
				default: obj._destroyed = true; break;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c._live) { c._live = false; Call(c, "OnDisable"); }
			if (c is MonoBehaviour mb) Coroutine.Stop(mb, x => true);
			if (c._awoken) Call(c, "OnDestroy");
			c._destroyed = true;
			c._gameObject._components.Remove(c);
			_dirty = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			if (root._destroying || root._destroyed) return;
			var all = root.Descendants(true).ToArray();
			foreach (var go in all) go._destroying = true;
			foreach (var go in all)
				foreach (var c in go._components.ToArray())
				{
					if (c._live) { c._live = false; Call(c, "OnDisable"); }
					if (c is MonoBehaviour mb) Coroutine.Stop(mb, x => true);
				}
			foreach (var go in all)
				foreach (var c in go._components.ToArray()) if (c._awoken) Call(c, "OnDestroy");
			foreach (var go in all)
			{
				go._destroyed = true;
				foreach (var c in go._components) c._destroyed = true;
			}
			root._transform._parent?._children.Remove(root._transform);
			_dirty = true;
		}
	}
}
