/*
 * Keeps the selected node centred in the viewport at the scale that makes it fill the view.
 * Initialize parents the root under the viewport, selects the root and hides the map. Selecting a
 * node swaps its selection callbacks and tweens currentViewScale through _viewScaleTween, which
 * runs for the configured duration. While visible, LateUpdate writes that scale onto the root each
 * frame and moves the root so the selected node sits on the viewport.
 */
using System.Collections.Generic;
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace MapSystem
{
    /// <summary>
    /// Shows a tree of map nodes in the viewport, zoomed onto the selected node; selecting goes down, back goes up.
    /// </summary>
    public class MapManager : Singleton<MapManager>
    {
        public enum VisibilityState
        {
            Hidden,
            Visible
        }

        [SerializeField]
        [NotNull]
        protected Canvas _overlayCanvas;

        protected MapNode _root;
        protected Transform _viewport;
        protected float _selectAnimationDuration;
        /// <summary>
        /// One tween for all selections: each new selection kills the running one, and the new
        /// tween starts from the scale reached so far.
        /// </summary>
        protected Between _viewScaleTween = new Between();

        public Canvas overlayCanvas
        {
            get
            {
                return _overlayCanvas;
            }
        }

        public MapNode root
        {
            get
            {
                return _root;
            }
        }

        [Inspect]
        public VisibilityState visibilityState { get; protected set; }

        [Inspect]
        public MapNode selectedNode { get; protected set; }

        /// <summary>
        /// The scale of the root node: the selected node fills the view at ViewScale(selectedNode)
        /// </summary>
        [Inspect]
        public float currentViewScale { get; protected set; }

        /// <summary>
        /// The view scale at which the deepest node fills the view
        /// </summary>
        [Inspect]
        public float maxViewScale
        {
            get
            {
                return _root == null ? 1.0f : MaxViewScale(_root);
            }
        }

        public void Initialize(MapNode root, Transform viewport)
        {
            _root = root;
            _viewport = viewport;
            _root.transform.SetParent(_viewport, false);

            // Hide below unselects selectedNode, so it has to be set first.
            selectedNode = _root;
            currentViewScale = 1.0f;

            Hide();
        }

        public void Show()
        {
            visibilityState = VisibilityState.Visible;
            _root.gameObject.SetActive(true);
            selectedNode.OnSelected();
        }

        public void Hide()
        {
            visibilityState = VisibilityState.Hidden;
            selectedNode.Unselect();
            _root.gameObject.SetActive(false);
        }

        public void NotifySelectedNode()
        {
            selectedNode.OnSelected();
        }

        public void OnBackButtonPressed()
        {
            // The root has no parent, so back does nothing once the root is selected.
            if (selectedNode.parent != null)
            {
                SelectNodeAnimated(selectedNode.parent);
            }
        }

        /// <summary>
        /// Selects each node on the way from the selected node up to the common ancestor and down to the given node
        /// </summary>
        public IPromise SelectNodeThroughHierarchyAnimated(MapNode node)
        {
            // Lists the target and each ancestor up to the root, target first.
            List<MapNode> ancestors = new List<MapNode>();
            for (MapNode ancestor = node; ancestor != null; ancestor = ancestor.parent)
            {
                ancestors.Add(ancestor);
            }

            List<MapNode> steps = new List<MapNode>();
            MapNode current = selectedNode;
            // Walks up from the selection, recording each parent, up to and including the first
            // node that is also an ancestor of the target.
            while (!ancestors.Contains(current))
            {
                current = current.parent;
                steps.Add(current);
            }

            // Then walks back down to the target. Example: selected C in root A/B/C, target E in
            // A/D/E gives ancestors [E, D, A] and steps [B, A, D, E]. Selecting the current node
            // gives no steps and an already resolved promise.
            for (int i = ancestors.IndexOf(current) - 1; i >= 0; i--)
            {
                steps.Add(ancestors[i]);
            }

            IPromise promise = Promise.Resolved();
            foreach (MapNode step in steps)
            {
                // Each step starts only once the previous step's tween has completed.
                promise = promise.Then(() => SelectNodeAnimated(step));
            }

            return promise;
        }

        protected IPromise SelectNodeAnimated(MapNode node)
        {
            selectedNode.Unselect();
            selectedNode = node;
            selectedNode.OnSelected();

            return _viewScaleTween.KillAndReset()
                .Append(DOTween.To(() => currentViewScale, x => currentViewScale = x, ViewScale(node), _selectAnimationDuration))
                .Promise();
        }

        protected float ViewScale(MapNode node)
        {
            // Multiplies the inverses of each local x scale from the node up to the root,
            // excluding it. Example: scales 0.5 and 0.25 give 1 / 0.5 / 0.25 = 8; the root gives
            // 1.
            float scale = 1.0f;
            for (MapNode current = node; current != _root; current = current.parent)
            {
                scale /= current.transform.localScale.x;
            }

            return scale;
        }

        protected float MaxViewScale(MapNode node)
        {
            float max = ViewScale(node);
            foreach (MapNode child in node.children)
            {
                max = Mathf.Max(max, MaxViewScale(child));
            }

            return max;
        }

        protected void UpdateView()
        {
            // Scale first, since the selected node's world position depends on the root's scale.
            _root.transform.localScale = new Vector3(currentViewScale, currentViewScale, currentViewScale);
            _root.transform.localPosition = Vector3.zero;
            // Moves the root by the gap between the viewport and the selected node, placing that
            // node on the viewport's position.
            _root.transform.position += _viewport.position - selectedNode.transform.position;
        }

        protected void LateUpdate()
        {
            if (visibilityState == VisibilityState.Visible)
            {
                UpdateView();
            }
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();
            // Seconds per selection step; 1 when not configured.
            _selectAnimationDuration = Singleton<ConfigManager>.instance.Float("map.selectAnimationDuration", 1.0f);
        }
    }
}
