// Stand-in for UnityEngine (the Unity engine): RectTransform, Canvas, CanvasGroup and TextMesh, holders of the layout and text values they are given.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		// the anchored position is the local position's x and y (anchors meeting at one point)
		public Vector2 anchoredPosition
		{
			get { var p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
