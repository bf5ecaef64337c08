// The maker's object pool: spawns behaviours from prefabs loaded through Resources, keeps reclaimed objects per prefab
// path and reuses them. The PooledBehaviors of a spawned object (its own and those its prefab holds in its children, not
// those of objects spawned separately under it) get OnFirstSpawn once, OnSpawn on each spawn and OnReclaim on each reclaim.
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : Singleton<PoolManager>
{
	protected Dictionary<string, Stack<Behavior>> _pools = new Dictionary<string, Stack<Behavior>>();
	protected Dictionary<GameObject, string> _prefabPaths = new Dictionary<GameObject, string>();
	protected HashSet<GameObject> _reclaimed = new HashSet<GameObject>();

	public T Spawn<T>(string prefabPath, bool active = true) where T : Behavior
	{
		return Spawn<T>(prefabPath, (Transform)null, active);
	}

	public T SpawnAndAttach<T>(string prefabPath, GameObject parent, bool active = true) where T : Behavior
	{
		return Spawn<T>(prefabPath, parent != null ? parent.transform : null, active);
	}

	public void Reclaim(Behavior item)
	{
		if (item == null || _reclaimed.Contains(item.gameObject))
		{
			return;
		}

		string prefabPath;

		if (!_prefabPaths.TryGetValue(item.gameObject, out prefabPath))
		{
			LogE.Error(this, "Reclaiming an object the pool did not spawn:", item.name);
			Object.Destroy(item.gameObject);
			return;
		}

		foreach (PooledBehavior pooled in PooledBehaviorsOf(item.gameObject))
		{
			pooled.OnReclaim();
		}

		item.gameObject.SetActive(false);
		item.transform.SetParent(transform, false);

		Stack<Behavior> pool;

		if (!_pools.TryGetValue(prefabPath, out pool))
		{
			pool = new Stack<Behavior>();
			_pools[prefabPath] = pool;
		}

		pool.Push(item);
		_reclaimed.Add(item.gameObject);
	}

	protected T Spawn<T>(string prefabPath, Transform parent, bool active) where T : Behavior
	{
		bool firstSpawn = false;
		T item = TakeFromPool<T>(prefabPath);

		if (item == null)
		{
			T prefab = Resources.Load<T>(prefabPath);

			if (prefab == null)
			{
				LogE.Error(this, "No prefab to spawn at", prefabPath);
				return null;
			}

			item = Object.Instantiate(prefab);
			item.name = prefab.name;
			_prefabPaths[item.gameObject] = prefabPath;
			firstSpawn = true;
		}

		item.transform.SetParent(parent, false);
		item.gameObject.SetActive(active);

		List<PooledBehavior> pooledBehaviors = PooledBehaviorsOf(item.gameObject);

		foreach (PooledBehavior pooled in pooledBehaviors)
		{
			pooled.EnsureAwoken();
		}

		if (firstSpawn)
		{
			foreach (PooledBehavior pooled in pooledBehaviors)
			{
				pooled.OnFirstSpawn();
			}
		}

		foreach (PooledBehavior pooled in pooledBehaviors)
		{
			pooled.OnSpawn();
		}

		return item;
	}

	protected T TakeFromPool<T>(string prefabPath) where T : Behavior
	{
		Stack<Behavior> pool;

		if (!_pools.TryGetValue(prefabPath, out pool))
		{
			return null;
		}

		while (pool.Count > 0)
		{
			Behavior item = pool.Pop();

			if (item == null)
			{
				continue;
			}

			_reclaimed.Remove(item.gameObject);

			if (item is T)
			{
				return (T)item;
			}

			Object.Destroy(item.gameObject);
		}

		return null;
	}

	// The PooledBehaviors of a spawned object: on it and down its children, stopping at objects the pool spawned.
	protected List<PooledBehavior> PooledBehaviorsOf(GameObject spawned)
	{
		List<PooledBehavior> result = new List<PooledBehavior>();
		CollectPooledBehaviors(spawned.transform, spawned, result);
		return result;
	}

	protected void CollectPooledBehaviors(Transform current, GameObject spawned, List<PooledBehavior> result)
	{
		if (current.gameObject != spawned && _prefabPaths.ContainsKey(current.gameObject))
		{
			return;
		}

		result.AddRange(current.GetComponents<PooledBehavior>());

		for (int i = 0; i < current.childCount; i++)
		{
			CollectPooledBehaviors(current.GetChild(i), spawned, result);
		}
	}
}
