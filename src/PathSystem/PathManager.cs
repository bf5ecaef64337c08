/*
 * Keeps an ordered list of path nodes under one container and places the node at index i at i
 * times the configured spacing. It moves the viewport to a node with a tween that callers can
 * chain on. Only one node is selected at a time: selecting first unselects the previous one.
 * Hiding resets the focus tween, clears the selection and deactivates the container. Initialize
 * must supply the viewport before any focus call, and the spacing, offset and duration are read
 * from config on Awake.
 */
using System.Collections.Generic;
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace PathSystem
{
	/// <summary>
	/// Lays its nodes out one after the other along a path; the viewport flies to the focused node.
	/// </summary>
	public class PathManager : Singleton<PathManager>
	{
		public enum VisibilityState
		{
			Hidden,
			Shown
		}

		[SerializeField] [NotNull] protected GameObject _container;

		[SerializeField] [NotNull] protected Canvas _overlayCanvas;

		/// <summary>
		/// A node's index in this list matches its place along the path.
		/// </summary>
		protected List<PathNode> _nodes = new List<PathNode>();
		protected Transform _viewport;
		protected float _focusAnimationDuration;
		protected Vector3 _focusOffset;
		protected Vector3 _nodeSpacing;
		/// <summary>
		/// One tween is shared by every focus, and each new focus resets it before appending its
		/// move.
		/// </summary>
		protected Between _focusTween = new Between();

		public Canvas overlayCanvas => _overlayCanvas;

		[Inspect]
		public VisibilityState visibilityState { get; protected set; }

		[Inspect]
		public PathNode selectedNode { get; protected set; }

		public void Initialize(Transform viewport)
		{
			_viewport = viewport;
		}

		public IPromise Show()
		{
			visibilityState = VisibilityState.Shown;
			_container.SetActive(true);

			return Promise.Resolved();
		}

		public virtual void Hide()
		{
			visibilityState = VisibilityState.Hidden;
			_focusTween.KillAndReset();
			UnselectNode();
			_container.SetActive(false);
		}

		public void AddNode(PathNode node)
		{
			node.transform.SetParent(_container.transform, false);
			// The position uses the count before the add. With the default spacing (0,0,8), the
			// first node sits at z 0 and the third at z 16.
			node.transform.localPosition = _nodeSpacing * _nodes.Count;
			_nodes.Add(node);
		}

		public PathNode GetNode(int index)
		{
			// Out-of-range indexes, negative ones included, give null instead of throwing.
			if(index < 0 || index >= _nodes.Count) return null;

			return _nodes[index];
		}

		public PathNode GetNode(string id)
		{
			// Returns the first node whose resource id matches, or null. When ids are duplicated,
			// only the first node can be found.
			return _nodes.Find(node => node.resource.id == id);
		}

		public int GetIndexOfNode(string id)
		{
			// Returns -1 when no node has the id.
			return _nodes.FindIndex(node => node.resource.id == id);
		}

		public IPromise FocusNodeAnimated(PathNode node)
		{
			if(node == null)
			{
				LogE.Error(this, "No node to focus");
				// Resolves at once, so callers chaining on the result go on without a focus.
				return Promise.Resolved();
			}

			// The target is the node's position plus the offset, taken at call time. With the
			// default offset (0,1,-6), a node at (0,0,16) sends the viewport to (0,1,10).
			return _focusTween.KillAndReset()
				.Append(DOTween.To(() => _viewport.position, x => _viewport.position = x, node.transform.position + _focusOffset, _focusAnimationDuration).SetEase(Ease.InOutQuad))
				.Promise();
		}

		public IPromise FocusAndSelectNodeAnimated(string id)
		{
			PathNode node = GetNode(id);
			if(node == null)
			{
				LogE.Error(this, "No node with id " + id);
				return Promise.Resolved();
			}

			// Selection waits until the focus tween's promise resolves.
			return FocusNodeAnimated(node).Then(() => SelectNode(node));
		}

		public void SelectNode(PathNode node)
		{
			UnselectNode();
			selectedNode = node;
			// A null node throws here, after the previous selection has already been cleared.
			node.Select();
		}

		public void UnselectNode()
		{
			if(selectedNode == null) return;

			// The field is cleared before Unselect runs, so anything Unselect reads through
			// selectedNode already sees no selection.
			PathNode node = selectedNode;
			selectedNode = null;
			node.Unselect();
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();

			// Putting the overlay canvas under the container makes it show and hide together with
			// the path.
			_overlayCanvas.transform.SetParent(_container.transform, false);
			visibilityState = VisibilityState.Hidden;
			_container.SetActive(false);
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_focusAnimationDuration = Singleton<ConfigManager>.instance.Float("path.focusAnimationDuration", 1.0f);
			_focusOffset = Singleton<ConfigManager>.instance.Vector3("path.focusOffset", new Vector3(0.0f, 1.0f, -6.0f));
			_nodeSpacing = Singleton<ConfigManager>.instance.Vector3("path.nodeSpacing", new Vector3(0.0f, 0.0f, 8.0f));
		}
	}
}
