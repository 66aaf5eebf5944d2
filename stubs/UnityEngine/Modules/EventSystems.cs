// Stand-in for UnityEngine.EventSystems' UIBehaviour, pointer event data and handler interfaces (engine replacement; not Unity's code).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // UI components live on a RectTransform: a plain Transform is swapped for one when they are added.
        protected UIBehaviour()
        {
            if (gameObject != null && gameObject.transform != null && !(gameObject.transform is RectTransform))
                gameObject.AddComponent<RectTransform>();
        }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerEnter { get; set; }
        public Vector2 delta { get; set; }
    }
}
