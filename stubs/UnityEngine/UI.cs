// Stand-in for Unity's uGUI (UnityEngine.UI, UnityEngine.EventSystems): the image and pointer
// events the joystick uses; nothing is drawn and the engine raises no pointer events.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Sprite sprite;

        public RectTransform rectTransform => transform as RectTransform;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // Plainly the offset from the rect's position; the camera is not used.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect == null ? Vector2.zero : screenPoint - (Vector2)rect.position;
            return rect != null;
        }
    }
}
