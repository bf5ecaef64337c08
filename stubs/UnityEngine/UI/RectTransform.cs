// Stand-in for UnityEngine (the Unity engine): RectTransform, Canvas, CanvasGroup and TextMesh, holders of the layout and text values they are given.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		// the anchored position is the local position's x and y (anchors meeting at one point)
		public Vector2 anchoredPosition
		{
			get { var p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var s = sizeDelta; s[(int)axis] = size; sizeDelta = s;
		}
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public float characterSize { get; set; } = 1f;
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Font font { get; set; }
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public bool richText { get; set; } = true;
	}
}
