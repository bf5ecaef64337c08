using RSG;

namespace UserInterface
{
	/// <summary>
	/// A UI block the player can collapse to its small form and expand again.
	/// </summary>
	public class BasicUIBlock : UIBlock
	{
		public IPromise Collapse()
		{
			return ChangeState(State.Collapsed, true);
		}

		public IPromise Expand()
		{
			return ChangeState(State.Expanded, true);
		}
	}
}
