// Stand-in for RSG (Real Serious Games C# promises): promise of a value that resolves once, runs its callbacks synchronously, chains, propagates rejections.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG {
	/// <summary>
	/// In this stub the interface adds nothing to IRejectable. RSG's IPendingPromise&lt;T&gt; also
	/// declares Resolve(T). Promise&lt;T&gt; here still has a public Resolve.
	/// </summary>
	public interface IPendingPromise<T> : IRejectable {
	}

	/// <summary>
	/// This stub declares only these Then and Catch overloads. RSG's IPromise&lt;T&gt; also has
	/// further members such as Done and Finally.
	/// </summary>
	public interface IPromise<T> {
		IPromise Then(Action<T> onResolved);
		IPromise Then(Action<T> onResolved, Action<Exception> onRejected);
		IPromise Then(Func<T, IPromise> onResolved);
		IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved);
		IPromise<T> Catch(Action<Exception> onRejected);
	}

	public class Promise<T> : IPromise<T>, IPendingPromise<T> {
		public PromiseState CurState { get; private set; }
		T _value;
		Exception _error;
		List<KeyValuePair<Action<T>, Action<Exception>>> _handlers = new List<KeyValuePair<Action<T>, Action<Exception>>>();

		public Promise() { }

		public void Resolve(T value) {
			if (CurState != PromiseState.Pending) throw new PromiseStateException("Attempt to resolve a promise that is already in state: " + CurState);
			_value = value;
			CurState = PromiseState.Resolved;
			var handlers = _handlers; _handlers = null;
			foreach (var h in handlers) h.Key(value);
		}

		public void Reject(Exception ex) {
			if (CurState != PromiseState.Pending) throw new PromiseStateException("Attempt to reject a promise that is already in state: " + CurState);
			_error = ex ?? new Exception("Promise rejected");
			CurState = PromiseState.Rejected;
			var handlers = _handlers; _handlers = null;
			foreach (var h in handlers) h.Value(_error);
		}

		internal void Subscribe(Action<T> onResolved, Action<Exception> onRejected) {
			if (CurState == PromiseState.Pending) _handlers.Add(new KeyValuePair<Action<T>, Action<Exception>>(onResolved, onRejected));
			else if (CurState == PromiseState.Resolved) onResolved(_value);
			else onRejected(_error);
		}

		internal static void Follow(IPromise<T> chained, Promise<T> result) {
			if (chained == null) { result.Resolve(default(T)); return; }
			Promise<T> p = chained as Promise<T>;
			if (p != null) p.Subscribe(result.Resolve, result.Reject);
			else chained.Then(v => result.Resolve(v), ex => result.Reject(ex));
		}

		public IPromise Then(Action<T> onResolved) { return Then(onResolved, null); }

		public IPromise Then(Action<T> onResolved, Action<Exception> onRejected) {
			var result = new Promise();
			Subscribe(v => {
				try { if (onResolved != null) onResolved(v); }
				catch (Exception ex) { result.Reject(ex); return; }
				result.Resolve();
			}, Promise.PassOn(result, onRejected));
			return result;
		}

		public IPromise Then(Func<T, IPromise> onResolved) { return Then(onResolved, null); }

		public IPromise Then(Func<T, IPromise> onResolved, Action<Exception> onRejected) {
			var result = new Promise();
			Subscribe(v => {
				IPromise chained;
				try { chained = onResolved != null ? onResolved(v) : null; }
				catch (Exception ex) { result.Reject(ex); return; }
				Promise.Follow(chained, result);
			}, Promise.PassOn(result, onRejected));
			return result;
		}

		public IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved) { return Then(onResolved, null); }

		public IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved, Action<Exception> onRejected) {
			var result = new Promise<C>();
			Subscribe(v => {
				IPromise<C> chained;
				try { chained = onResolved(v); }
				catch (Exception ex) { result.Reject(ex); return; }
				Promise<C>.Follow(chained, result);
			}, Promise.PassOn(result, onRejected));
			return result;
		}

		public IPromise<T> Catch(Action<Exception> onRejected) {
			var result = new Promise<T>();
			Subscribe(result.Resolve, ex => {
				try { onRejected(ex); }
				catch (Exception cbEx) { result.Reject(cbEx); return; }
				result.Resolve(default(T));
			});
			return result;
		}

		public static IPromise<T> Resolved(T value) {
			var p = new Promise<T>();
			p.Resolve(value);
			return p;
		}

		public static IPromise<T> Rejected(Exception ex) {
			var p = new Promise<T>();
			p.Reject(ex);
			return p;
		}

		public static IPromise<IEnumerable<T>> All(IEnumerable<IPromise<T>> promises) {
			var list = promises.ToList();
			var result = new Promise<IEnumerable<T>>();
			var values = new T[list.Count];
			int remaining = list.Count;
			if (remaining == 0) { result.Resolve(values); return result; }
			for (int i = 0; i < list.Count; i++) {
				int index = i;
				list[i].Then(v => {
					values[index] = v;
					if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve(values);
				}, ex => {
					if (result.CurState == PromiseState.Pending) result.Reject(ex);
				});
			}
			return result;
		}
	}
}
