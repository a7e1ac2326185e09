// Stand-in for Easy Joystick: an on-screen stick; dragging from where it was pressed gives the move input, full at radius pixels.
using UnityEngine;
using UnityEngine.EventSystems;

public class EasyJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public float radius = 100f;

    bool pressed;
    Vector2 origin, offset;

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
        origin = eventData.position;
        offset = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        offset = eventData.position - origin;
        if (offset.magnitude > radius)
        {
            offset = offset.normalized * radius;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
        offset = Vector2.zero;
    }

    public bool IsPressed()
    {
        return pressed;
    }

    public Vector3 MoveInput()
    {
        return new Vector3(offset.x, 0f, offset.y) / radius;
    }
}
