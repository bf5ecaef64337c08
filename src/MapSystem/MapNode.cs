/*
 * A pooled map node that keeps its child nodes and parent, plus a locked state. AddChild links
 * both sides and reparents the child's transform. Selecting a node shows the overlays of its
 * children that hold none yet, and unselecting hides all of them. Subclasses supply the overlay
 * handling and Initialize.
 */
using System.Collections.Generic;
using AdvancedInspector;

namespace MapSystem
{
    /// <summary>
    /// A pooled node of the map: selecting it shows its children's overlays.
    /// </summary>
    public abstract class MapNode : PooledBehavior
    {
        public enum LockedState
        {
            Unlocked,
            Locked
        }

        protected List<MapNode> _children = new List<MapNode>();
        protected MapNodeOverlay _overlay;

        public List<MapNode> children
        {
            get
            {
                return _children;
            }
        }

        public MapNode parent { get; protected set; }

        [Inspect]
        public LockedState lockedState { get; set; }

        /// <summary>
        /// The child is listed, given this node as parent and moved under its transform; adding the
        /// same child twice lists it twice.
        /// </summary>
        public virtual void AddChild(MapNode child)
        {
            _children.Add(child);
            child.parent = this;
            // Passing false keeps the child's local position, rotation and scale relative to its
            // new parent.
            child.transform.SetParent(transform, false);
        }

        public abstract void Initialize(string id);

        public virtual void OnSelected()
        {
            foreach (MapNode child in children)
            {
                // Children whose _overlay field is already set are skipped, so selecting again
                // adds no second overlay for them.
                if (child._overlay == null)
                {
                    child.ShowOverlay();
                }
            }
        }

        public virtual void Unselect()
        {
            // Every child is hidden, whether or not its overlay was shown.
            foreach (MapNode child in children)
            {
                child.HideOverlay();
            }
        }

        protected abstract void ShowOverlay();
        protected abstract void HideOverlay();
    }
}
