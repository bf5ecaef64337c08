// Stand-in for RSG (Real Serious Games C# promises): non-generic promise that resolves once, runs its callbacks synchronously, chains, propagates rejections.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG {
	public enum PromiseState { Pending, Rejected, Resolved }

	public class PromiseStateException : Exception {
		public PromiseStateException(string message) : base(message) { }
	}

	public interface IRejectable {
		void Reject(Exception ex);
	}

	/// <summary>
	/// In this stub the interface adds nothing to IRejectable. RSG's IPendingPromise also declares
	/// Resolve(). Promise here still has a public Resolve.
	/// </summary>
	public interface IPendingPromise : IRejectable {
	}

	/// <summary>
	/// This stub declares only these Then and Catch overloads. RSG's IPromise also has further
	/// members such as Done and Finally.
	/// </summary>
	public interface IPromise {
		IPromise Then(Action onResolved);
		IPromise Then(Action onResolved, Action<Exception> onRejected);
		IPromise Then(Func<IPromise> onResolved);
		IPromise<C> Then<C>(Func<IPromise<C>> onResolved);
		IPromise Catch(Action<Exception> onRejected);
	}

	public class Promise : IPromise, IPendingPromise {
		public PromiseState CurState { get; private set; }
		Exception _error;
		List<KeyValuePair<Action, Action<Exception>>> _handlers = new List<KeyValuePair<Action, Action<Exception>>>();

		public Promise() { }

		public void Resolve() {
			if (CurState != PromiseState.Pending) throw new PromiseStateException("Attempt to resolve a promise that is already in state: " + CurState);
			CurState = PromiseState.Resolved;
			var handlers = _handlers; _handlers = null;
			foreach (var h in handlers) h.Key();
		}

		public void Reject(Exception ex) {
			if (CurState != PromiseState.Pending) throw new PromiseStateException("Attempt to reject a promise that is already in state: " + CurState);
			_error = ex ?? new Exception("Promise rejected");
			CurState = PromiseState.Rejected;
			var handlers = _handlers; _handlers = null;
			foreach (var h in handlers) h.Value(_error);
		}

		// Runs onResolved/onRejected now if settled, else when settled. Both must not throw.
		internal void Subscribe(Action onResolved, Action<Exception> onRejected) {
			if (CurState == PromiseState.Pending) _handlers.Add(new KeyValuePair<Action, Action<Exception>>(onResolved, onRejected));
			else if (CurState == PromiseState.Resolved) onResolved();
			else onRejected(_error);
		}

		// Rejection handler shared by Then: calls onRejected (if any) and passes the rejection on, as RSG does.
		internal static Action<Exception> PassOn(IRejectable result, Action<Exception> onRejected) {
			return ex => {
				if (onRejected != null) {
					try { onRejected(ex); }
					catch (Exception cbEx) { result.Reject(cbEx); return; }
				}
				result.Reject(ex);
			};
		}

		// Settles result as chained settles.
		internal static void Follow(IPromise chained, Promise result) {
			if (chained == null) { result.Resolve(); return; }
			Promise p = chained as Promise;
			if (p != null) p.Subscribe(result.Resolve, result.Reject);
			else chained.Then(() => result.Resolve(), ex => result.Reject(ex));
		}

		public IPromise Then(Action onResolved) { return Then(onResolved, null); }

		public IPromise Then(Action onResolved, Action<Exception> onRejected) {
			var result = new Promise();
			Subscribe(() => {
				try { if (onResolved != null) onResolved(); }
				catch (Exception ex) { result.Reject(ex); return; }
				result.Resolve();
			}, PassOn(result, onRejected));
			return result;
		}

		public IPromise Then(Func<IPromise> onResolved) { return Then(onResolved, null); }

		public IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected) {
			var result = new Promise();
			Subscribe(() => {
				IPromise chained;
				try { chained = onResolved != null ? onResolved() : null; }
				catch (Exception ex) { result.Reject(ex); return; }
				Follow(chained, result);
			}, PassOn(result, onRejected));
			return result;
		}

		public IPromise<C> Then<C>(Func<IPromise<C>> onResolved) {
			var result = new Promise<C>();
			Subscribe(() => {
				IPromise<C> chained;
				try { chained = onResolved(); }
				catch (Exception ex) { result.Reject(ex); return; }
				Promise<C>.Follow(chained, result);
			}, result.Reject);
			return result;
		}

		public IPromise Catch(Action<Exception> onRejected) {
			var result = new Promise();
			Subscribe(result.Resolve, ex => {
				try { onRejected(ex); }
				catch (Exception cbEx) { result.Reject(cbEx); return; }
				result.Resolve();
			});
			return result;
		}

		public static IPromise Resolved() {
			var p = new Promise();
			p.Resolve();
			return p;
		}

		// Runs each function after the promise of the previous one resolved; rejects at the first rejection.
		public static IPromise Sequence(params Func<IPromise>[] fns) { return Sequence((IEnumerable<Func<IPromise>>) fns); }

		public static IPromise Sequence(IEnumerable<Func<IPromise>> fns) {
			return fns.Aggregate(Resolved(), (prev, fn) => prev.Then(() => fn()));
		}

		public static IPromise All(IEnumerable<IPromise> promises) {
			var list = promises.ToList();
			var result = new Promise();
			int remaining = list.Count;
			if (remaining == 0) { result.Resolve(); return result; }
			foreach (var p in list) {
				p.Then(() => {
					if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve();
				}, ex => {
					if (result.CurState == PromiseState.Pending) result.Reject(ex);
				});
			}
			return result;
		}
	}
}
