// The maker's poolable behaviour: PoolManager calls OnFirstSpawn once per object, OnSpawn on each spawn, OnReclaim on each reclaim.
public class PooledBehavior : Behavior
{
	public virtual void OnFirstSpawn()
	{
	}

	public virtual void OnSpawn()
	{
	}

	public virtual void OnReclaim()
	{
	}
}
