/*
 * Turns pointer events into a click that fires only when the same pointer is pressed and released
 * without leaving the object or dragging; int.MinValue means no press is pending. onClick is
 * created in Awake, so listeners can only be added after Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SnowButton : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IDragHandler
{

    public Button.ButtonClickedEvent onClick { get; set; }

    private int pointerId = int.MinValue;

    void Awake()
    {
        onClick = new Button.ButtonClickedEvent();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerId = eventData.pointerId;
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        pointerId = int.MinValue;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(eventData.pointerId == pointerId)
            onClick.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {

        pointerId = int.MinValue;
    }
}
