using System;
using AdvancedInspector;
using UnityEngine.EventSystems;

namespace UserInterface
{
	/// <summary>
	/// A button: pressing it calls its callback while it is interactable.
	/// </summary>
	public class UIButton : Behavior, IPointerClickHandler
	{
		[Inspect]
		public bool interactable { get; set; } = true;

		public Action callback { get; set; }

		public void OnPointerClick(PointerEventData eventData)
		{
			if(!interactable || callback == null) return;

			callback();
		}
	}
}
