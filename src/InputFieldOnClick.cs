/*
 * Forwards a click on this object to the scene's SearchEngineController, which opens search mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class InputFieldOnClick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<SearchEngineController>().OnClick();
    }
}
