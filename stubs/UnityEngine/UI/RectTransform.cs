// Stand-in for UnityEngine (the Unity engine): RectTransform, Canvas, CanvasGroup and TextMesh, holders of the layout and text values they are given.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		// the anchored position is the local position's x and y (anchors meeting at one point)
		public Vector2 anchoredPosition
		{
			get { var p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public enum TextAnchor { UpperLeft }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
