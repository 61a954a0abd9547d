using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Le curseur circulaire du bouton de neige : la part du tour (0 à 1, sens horaire depuis le haut) où le doigt
// se pose ou glisse donne la couverture neigeuse
public class RadialSliderSnow : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    public Action<float> onValueChanged;

    public float Amount { get; private set; }

    public void SetAmount(float pAmount)
    {
        Amount = Mathf.Clamp01(pAmount);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ChangeFromPointer(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        ChangeFromPointer(eventData.position);
    }

    void ChangeFromPointer(Vector2 pPosition)
    {
        Vector2 lDirection = pPosition - (Vector2)transform.position;
        float lAngle = Mathf.Atan2(lDirection.x, lDirection.y) * Mathf.Rad2Deg;
        SetAmount((lAngle < 0 ? lAngle + 360 : lAngle) / 360f);
        if (onValueChanged != null)
        {
            onValueChanged(Amount);
        }
    }
}
