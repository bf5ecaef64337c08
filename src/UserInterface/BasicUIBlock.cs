using RSG;
using UnityEngine.EventSystems;

namespace UserInterface
{
	/// <summary>
	/// A UI block the player can collapse to its small form and expand again, with a tap on it.
	/// </summary>
	public class BasicUIBlock : UIBlock, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData)
		{
			if(state == State.Collapsed || state == State.Restored) Expand();
		}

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
