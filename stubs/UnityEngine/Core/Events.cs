// Stand-in for UnityEngine (the Unity engine): UnityEngine.Events: UnityAction delegates and UnityEvent (AddListener/RemoveListener/Invoke).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();
		public override void RemoveAllListeners() => _listeners.Clear();
		public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
		public override void RemoveAllListeners() => _listeners.Clear();
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();
		public override void RemoveAllListeners() => _listeners.Clear();
	}
}
