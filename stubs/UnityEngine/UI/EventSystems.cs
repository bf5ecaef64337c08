// Stand-in for UnityEngine.EventSystems (Unity's UI event system): EventSystem (current = the enabled one), pointer event data and handler interfaces; nothing is raycast, so no pointer is over the UI.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public bool IsPointerOverGameObject(int pointerId) => false;

		protected void OnEnable() { current = this; }
		protected void OnDisable() { if (current == this) current = null; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
