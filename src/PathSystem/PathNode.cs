namespace PathSystem
{
	/// <summary>
	/// A stop on the path, made from its resource, with an overlay on the path's overlay canvas.
	/// </summary>
	public class PathNode : PooledBehavior
	{
		protected PathNodeOverlay _overlay;

		public PathNodeResource resource { get; protected set; }

		public virtual void Initialize(PathNodeResource resource)
		{
			this.resource = resource;

			ReclaimOverlay();
			SpawnOverlay();
		}

		public virtual void Select()
		{
		}

		public virtual void Unselect()
		{
		}

		protected virtual void SpawnOverlay()
		{
		}

		protected virtual void ReclaimOverlay()
		{
		}
	}
}
