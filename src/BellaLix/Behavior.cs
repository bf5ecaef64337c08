// The maker's base behaviour: Awake runs AwakeBehavior once (EnsureAwoken may run it early), which applies the config.
using UnityEngine;

public class Behavior : MonoBehaviour
{
	protected bool _awoken;

	public void EnsureAwoken()
	{
		if (_awoken)
		{
			return;
		}

		_awoken = true;
		AwakeBehavior();
	}

	protected void Awake()
	{
		EnsureAwoken();
	}

	protected virtual void AwakeBehavior()
	{
		ApplyConfig();
	}

	protected virtual void ApplyConfig()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
