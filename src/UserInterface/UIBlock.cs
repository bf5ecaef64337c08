/*
 * Drives a pooled UI block between states through one float, transition: 0 for Hidden and
 * Collapsed, 1 for the others. The value is tweened over a configured duration or set at once.
 * SpawnAndShow takes a block from the pool, registers it with the UI manager, starts it Hidden at
 * 0, and then moves it to the requested state. HideAndRemove does the reverse, unregistering and
 * reclaiming the block only after it reaches Hidden. Subclasses hook in through the will-expand,
 * will-collapse and will-remove methods, and can override transition to display it.
 */
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace UserInterface
{
	/// <summary>
	/// A piece of UI on the UI manager's canvas, spawned from a prefab, moving between states with a transition
	/// (0 collapsed or hidden, 1 open).
	/// </summary>
	public class UIBlock : PooledBehavior
	{
		public enum State
		{
			Hidden,
			Collapsed,
			Restored,
			Visible,
			Expanded
		}

		protected float _transition;
		protected float _transitionDuration;
		protected Between _transitionTween = new Between();

		[Inspect]
		public State state { get; protected set; }

		[Inspect]
		public virtual float transition
		{
			get { return _transition; }
			set { _transition = value; }
		}

		/// <summary>
		/// Whether tapping outside the block collapses it.
		/// </summary>
		[Inspect]
		protected virtual bool collapsible { get; set; }

		[Inspect]
		public bool interactive { get; set; }

		public static T SpawnAndShow<T>(string prefabPath, State startState, bool animated = true, bool collapsible = true) where T : UIBlock
		{
			T block = Singleton<PoolManager>.instance.Spawn<T>(prefabPath);

			Singleton<UIManager>.instance.AddBlock(block);
			block.collapsible = collapsible;
			block.interactive = true;
			block.state = State.Hidden;
			block.transition = 0.0f;
			// The state-change promise is not kept: the block is returned while its transition may
			// still be running.
			block.ChangeState(startState, animated);

			return block;
		}

		public IPromise HideAndRemove(bool animated = true)
		{
			// Runs before the hide starts, animated or not.
			OnWillRemove();

			return ChangeState(State.Hidden, animated).Then(() =>
			{
				Singleton<UIManager>.instance.RemoveBlock(this);
				Singleton<PoolManager>.instance.Reclaim(this);
			});
		}

		protected IPromise ChangeState(State newState, bool animated)
		{
			// The hooks run only when entering a state, not on a repeat request for the current
			// one, and they run before state changes.
			if(newState == State.Expanded && state != State.Expanded) OnWillExpand();
			if(newState == State.Collapsed && state != State.Collapsed) OnWillCollapse();

			state = newState;
			float target = (state == State.Hidden || state == State.Collapsed) ? 0.0f : 1.0f;

			if(!animated)
			{
				_transitionTween.KillAndReset();
				transition = target;
				return Promise.Resolved();
			}

			return _transitionTween.KillAndReset()
				.Append(DOTween.To(() => transition, x => transition = x, target, _transitionDuration))
				.Promise();
		}

		protected virtual void OnWillExpand()
		{
		}

		protected virtual void OnWillCollapse()
		{
		}

		protected virtual void OnWillRemove()
		{
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_transitionDuration = Singleton<ConfigManager>.instance.Float("ui.block.transitionDuration", 0.3f);
		}
	}
}
