// Stand-in for the engine's event system: the pointer handler interfaces that scripts implement
// and EventSystem.current; the host delivers pointer events to the handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public int pointerId;
        public GameObject pointerPress, pointerEnter;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem currentValue;

        public static EventSystem current => currentValue != null ? currentValue : FindObjectOfType<EventSystem>();

        void OnEnable() => currentValue = this;

        /// <summary>Whether the pointer is over a UI element; the host's taps go to the world, not the UI.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => false;
    }
}
