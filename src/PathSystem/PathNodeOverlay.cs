namespace PathSystem
{
	/// <summary>
	/// The screen-space overlay of a path node, spawned on the path's overlay canvas.
	/// </summary>
	public class PathNodeOverlay : PooledBehavior
	{
		public PathNode node { get; protected set; }

		public virtual void Initialize(PathNode node)
		{
			this.node = node;
		}
	}
}
