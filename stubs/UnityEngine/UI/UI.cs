// Stand-in for UnityEngine.UI (Unity's UI system): Graphic, Text and Image, holders of the values they are given.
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
}
