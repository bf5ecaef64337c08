// Stand-in for MaterialUI (Unity material-design UI kit): an icon graphic holding its colour.
namespace MaterialUI {
	public class VectorImage : UnityEngine.UI.MaskableGraphic {
	}
}
