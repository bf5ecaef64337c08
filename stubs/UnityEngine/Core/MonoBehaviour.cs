// Stand-in for UnityEngine (the Unity engine): MonoBehaviour with coroutines (StartCoroutine, yield instructions), run by Simulation's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// There is no StopCoroutine or StopAllCoroutines, which Unity's MonoBehaviour offers.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = null;
			for (var t = GetType(); m == null && t != null; t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == methodName && mi.GetParameters().Length <= 1) { m = mi; break; }
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Coroutine.Start(this, routine);
		}
	}

	public class YieldInstruction { }
	/// <summary>
	/// No constructor takes the seconds, so _seconds stays 0 and the wait ends on the next frame;
	/// Unity's WaitForSeconds(float) waits that many seconds of scaled time.
	/// </summary>
	public class WaitForSeconds : YieldInstruction { internal readonly float _seconds; }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { isDone = true; completed?.Invoke(this); }
	}

	// A running coroutine: a stack of enumerators (nested ones on top) and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> _all = new List<Coroutine>();
		internal static Coroutine _current;
		internal MonoBehaviour _owner;
		internal bool _done;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		int _frame;
		double _time = -1;
		bool _endOfFrame;
		Func<bool> _until;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = owner };
			c._stack.Push(routine);
			_all.Add(c);
			c.Step();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in _all) if (c._owner == (object)owner && !c._done && match(c)) c._done = true;
		}

		internal static void Reset() { _all.Clear(); _current = null; }

		// Resumes the coroutines due in this phase (end-of-frame or not), then drops finished ones.
		internal static void Resume(bool endOfFrame)
		{
			foreach (var c in _all.ToArray())
			{
				if (c._done) continue;
				if (c._owner._destroyed || !c._owner.gameObject.activeInHierarchy) { c._done = true; continue; }
				if (c._endOfFrame != endOfFrame || Time.frameCount < c._frame) continue;
				if (c._time >= 0 && Time._time < c._time) continue;
				if (c._until != null && !c._until()) continue;
				c.Step();
			}
			_all.RemoveAll(c => c._done);
		}

		void Step()
		{
			_time = -1; _endOfFrame = false; _until = null;
			var previous = _current;
			_current = this;
			try
			{
				while (!_done)
				{
					var top = _stack.Peek();
					bool moved;
					try { moved = top.MoveNext(); }
					catch (Exception e) { _done = true; Simulation.Report(e); return; }
					if (_done) return;
					if (!moved)
					{
						_stack.Pop();
						if (_stack.Count == 0) { _done = true; return; }
						continue;
					}
					var y = top.Current;
					_frame = Time.frameCount + 1;
					switch (y)
					{
						case WaitForSeconds w: _time = Time._time + w._seconds; return;
						case WaitForEndOfFrame _: _endOfFrame = true; _frame = Simulation._phase < 3 ? Time.frameCount : Time.frameCount + 1; return;
						case Coroutine c: _until = () => c._done; return;
						case AsyncOperation op: _until = () => op.isDone; return;
						case IEnumerator e: _stack.Push(e); continue;
						default: return;
					}
				}
			}
			finally { _current = previous; }
		}
	}
}
