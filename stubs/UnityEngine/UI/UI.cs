// Stand-in for UnityEngine.UI (Unity's UI system): Graphic, Text, Image, RawImage, Selectable and Button, holders of the values they are given; a Button invokes onClick when clicked while interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public virtual bool interactable { get; set; } = true;
		public virtual bool IsInteractable() => interactable && isActiveAndEnabled;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable()) onClick.Invoke();
		}
	}
}
