/*
 * Fades a speed slider in and out. Show and Hide fade child 0 and the handle graphic, switch
 * interactivity and toggle the touch mask at child 3. While interactive, a press fades to full
 * opacity and a release fades back to 0.3, each over 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SimSpeedSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Slider slider;
    Transform uiTouchMask;

    void Awake()
    {
        slider = GetComponent<Slider>();
        // Relies on child order: at least four children, with the touch mask at index 3.
        uiTouchMask = transform.GetChild(3);
    }

    public void Show(float val, float dur)
    {
        CrossFadeAlpha(val, dur);
        slider.interactable = true;
        uiTouchMask.gameObject.SetActive(true);
    }

    public void Hide(float dur)
    {
        CrossFadeAlpha(0.0f, dur);
        slider.interactable = false;
        uiTouchMask.gameObject.SetActive(false);
    }

    public void CrossFadeAlpha(float val, float dur)
    {
        transform.GetChild(0).GetComponent<Image>().CrossFadeAlpha(val, dur, false);
        slider.targetGraphic.CrossFadeAlpha(val, dur, false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Presses are ignored once Hide has made the slider non-interactive.
        if (slider.interactable)
        {
            CrossFadeAlpha(1, 0.5f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (slider.interactable)
        {
            CrossFadeAlpha(0.3f, 0.5f);
        }
    }
}
