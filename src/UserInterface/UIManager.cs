using System.Collections.Generic;
using AdvancedInspector;
using ConfigSystem;
using InBetween;
using RSG;
using UnityEngine;

namespace UserInterface
{
	/// <summary>
	/// The canvas of UI blocks: shows and hides them all at once, and knows which are open.
	/// </summary>
	public class UIManager : Singleton<UIManager>
	{
		public enum VisibilityState
		{
			Hidden,
			Shown
		}

		[SerializeField] [NotNull] protected GameObject _container;

		protected List<UIBlock> _blocks = new List<UIBlock>();
		protected Fade _fade = new Fade { value = 1.0f };
		protected float _fadeDuration;

		[Inspect]
		public VisibilityState visibilityState { get; protected set; }

		[Inspect]
		public float alpha => _fade.value;

		/// <summary>
		/// True while a block is open full size (a message or a panel the player must answer).
		/// </summary>
		[Inspect]
		public bool hasExpandedBlocks
		{
			get { return _blocks.Exists(block => block.state == UIBlock.State.Expanded); }
		}

		public IPromise Show()
		{
			visibilityState = VisibilityState.Shown;
			_container.SetActive(true);

			return _fade.To(1.0f, _fadeDuration);
		}

		public IPromise Hide()
		{
			visibilityState = VisibilityState.Hidden;

			return _fade.To(0.0f, _fadeDuration)
				.Then(() =>
				{
					if(visibilityState == VisibilityState.Hidden) _container.SetActive(false);
				});
		}

		public void AddBlock(UIBlock block)
		{
			block.transform.SetParent(_container.transform, false);

			if(!_blocks.Contains(block)) _blocks.Add(block);
		}

		public void RemoveBlock(UIBlock block)
		{
			_blocks.Remove(block);
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();

			visibilityState = VisibilityState.Shown;
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_fadeDuration = Singleton<ConfigManager>.instance.Float("ui.fadeDuration", 0.25f);
		}
	}
}
