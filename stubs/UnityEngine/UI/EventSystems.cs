// Stand-in for UnityEngine.EventSystems (Unity's UI event system): EventSystem (current = the enabled one), pointer event data and handler interfaces; nothing is raycast, so no pointer is over the UI.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
		public bool IsPointerOverGameObject() => false;
		public bool IsPointerOverGameObject(int pointerId) => false;

		protected void OnEnable() { current = this; }
		protected void OnDisable() { if (current == this) current = null; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
		public EventSystem eventSystem { get; }
		public bool used { get; private set; }
		public void Use() => used = true;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
