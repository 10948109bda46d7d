/*
 * A floating on-screen joystick. The first press or drag places both the knob and the base under
 * the pointer, inside the background rect. Later drags move only the knob and keep it within
 * radius of the base. Release recenters the knob and hides both images. Value is the knob's offset
 * from the base divided by radius, so its length is at most about 1, and it is zero while the
 * joystick is not pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Image joyBackground;
    public Image joyButton;
    public Image joyBase;
    public float radius;
    private bool isButtonDown;

    private Vector2 RawValue
    {
        get { return joyButton.transform.localPosition - joyBase.transform.localPosition; }
    }

    public Vector2 Value
    {
        get
        {
            // The knob keeps its last position until release, so the pressed state must be checked
            // rather than RawValue.
            if (!isButtonDown)
                return Vector2.zero;
            Vector2 v = RawValue;
            // Example: with radius 100 and the knob at (60, 80) from the base, Value is (0.6,
            // 0.8). A radius of zero would divide by zero.
            v.x *= 1f / radius;
            v.y *= 1f / radius;
            return v;
        }
    }

    void Start()
    {
        // Raycasts then pass through the knob, so it does not catch pointer events while it moves
        // under the finger.
        joyButton.raycastTarget = false;
    }

    void OnEnable()
    {
        // Alpha 0 hides both images, and both are recentered so the next touch starts from a clean
        // layout.
        joyButton.color = new Color32(255, 255, 255, 0);
        joyBase.color = new Color32(255, 255, 255, 0);
        joyButton.transform.localPosition = Vector2.zero;
        joyBase.transform.localPosition = Vector2.zero;
    }

    void OnDisable()
    {
        joyButton.color = new Color32(255, 255, 255, 0);
        joyBase.color = new Color32(255, 255, 255, 0);
        joyButton.transform.localPosition = Vector2.zero;
        joyBase.transform.localPosition = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 positionInCanvas;
        // If the screen point cannot be mapped into the background rect, the event is ignored.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(joyBackground.rectTransform, eventData.position, eventData.pressEventCamera, out positionInCanvas))
        {
            // The first contact anchors the base where the finger landed, which makes the stick
            // float instead of staying fixed.
            if(!isButtonDown)
            {
                joyButton.color = new Color32(255, 255, 255, 255);
                joyButton.transform.localPosition = positionInCanvas;
                // Alpha 60 draws the base faintly behind a fully opaque knob.
                joyBase.color = new Color32(255, 255, 255, 60);
                joyBase.transform.localPosition = positionInCanvas;
                isButtonDown = true;
            }
            else
            {
                Vector2 direction = positionInCanvas - (Vector2)joyBase.transform.localPosition;
                // Example: with radius 100 and the pointer 150 units right of the base, the knob
                // is placed exactly 100 units right.
                if (direction.magnitude >= radius)
                    positionInCanvas = (Vector2)joyBase.transform.localPosition + direction.normalized * radius;
                joyButton.transform.localPosition = positionInCanvas;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Reusing OnDrag means a plain tap already places the joystick and marks it pressed.
        OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Vector2 positionInCanvas;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(joyBackground.rectTransform, eventData.position, eventData.pressEventCamera, out positionInCanvas))
        {
            // State resets only when the release point maps into the rect. The base keeps its
            // position but turns invisible.
            isButtonDown = false;
            joyButton.transform.localPosition = Vector3.zero;
            joyButton.color = new Color32(255, 255, 255, 0);
            joyBase.color = new Color32(255, 255, 255, 0);
        }
    }
}
