using System;
using UnityEngine.EventSystems;

namespace UserInterface_Old
{
	/// <summary>
	/// A button of the old UI: a click (or Press) calls its callback while it is interactable.
	/// </summary>
	public class UIButton : Behavior, IPointerClickHandler
	{
		public Action callback { get; set; }

		public bool interactable = true;

		public void Press()
		{
			if (!interactable || callback == null)
			{
				return;
			}

			callback();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			Press();
		}
	}
}
