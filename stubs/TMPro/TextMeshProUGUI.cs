// Stand-in for TextMesh Pro (Unity text rendering): UI text components holding the text they are given.
namespace TMPro {
	public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic {
		protected string m_text = "";
		public virtual string text {
			get { return m_text; }
			set { m_text = value; }
		}
	}

	public class TextMeshProUGUI : TMP_Text {
	}
}
