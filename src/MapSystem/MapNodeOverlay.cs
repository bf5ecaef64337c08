namespace MapSystem
{
    /// <summary>
    /// The screen-space overlay of a map node, spawned on the map's overlay canvas.
    /// </summary>
    public class MapNodeOverlay : PooledBehavior
    {
        public MapNode node { get; protected set; }

        public virtual void Initialize(MapNode node)
        {
            this.node = node;
        }
    }
}
