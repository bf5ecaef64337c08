// Stand-in for UnityEngine.UI (Unity's UI system): Graphic, Text, Image, RawImage, Selectable and Button, holders of the values they are given; a Button invokes onClick when clicked while interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public virtual Material material { get; set; }
		public RectTransform rectTransform => transform as RectTransform;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
		public virtual void SetAllDirty() { }
	}

	public class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public float lineSpacing { get; set; } = 1f;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		float _fillAmount = 1f;
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get; set; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
		public bool fillClockwise { get; set; } = true;
		public int fillOrigin { get; set; }
		public bool preserveAspect { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}

	public class Selectable : UIBehaviour
	{
		public virtual bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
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
