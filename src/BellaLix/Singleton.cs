// The maker's singleton behaviour: one instance per type, the one the scene holds (subclasses count), else a new one.
using UnityEngine;

public class Singleton<T> : Behavior where T : Component
{
	protected static T _instance;

	public static T instance
	{
		get { return GetInstance(); }
	}

	public static bool exists
	{
		get { return FindExisting() != null; }
	}

	public static T GetInstance()
	{
		if (FindExisting() == null)
		{
			_instance = new GameObject(typeof(T).Name).AddComponent<T>();
		}

		return _instance;
	}

	public static void EnsureInitialized()
	{
		GetInstance();
	}

	protected static T FindExisting()
	{
		if (_instance == null)
		{
			_instance = Object.FindObjectOfType<T>();
		}

		return _instance;
	}

	protected override void AwakeBehavior()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}

		base.AwakeBehavior();
	}
}
