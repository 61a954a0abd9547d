using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Interrupteur à deux positions (été/hiver de l'accueil Jalrobex) : un toucher le bascule et prévient ValueChanged.
// Enfants : "Off" et "On" (textes des deux positions), "Handle" (image du losange posée du côté choisi).
public class UIOnOffToggle : MonoBehaviour, IPointerClickHandler
{
    #region Attributs
    public bool IsOn { get; private set; }
    public event EventHandler ValueChanged;

    // Couleurs du texte non choisi (On) et du texte choisi (Off)
    public Color OnColorTxt = Color.white;
    public Color OffColorTxt = Color.black;
    public Color OnHandleColor = Color.white;
    public Color OffHandleColor = Color.white;
    public Sprite OnSprite;
    public Sprite OffSprite;
    public Color OnBackgroundColor = Color.white;
    public Color OffBackgroundColor = Color.white;

    public Text OffText;
    public Text OnText;
    public Image Handle;
    #endregion

    #region Toggle
    /// <summary>
    /// IsOn starts false. Init only applies the matching visuals and never raises ValueChanged.
    /// </summary>
    public void Init()
    {
        UpdateVisual();
    }

    public void OnPointerClick(PointerEventData pEventData)
    {
        IsOn = !IsOn;
        UpdateVisual();
        // Raised only on a touch, after the visuals already show the new state.
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateVisual()
    {
        GetComponent<Image>().color = IsOn ? OnBackgroundColor : OffBackgroundColor;
        Handle.color = IsOn ? OnHandleColor : OffHandleColor;
        Handle.sprite = IsOn ? OnSprite : OffSprite;
        // Anchor x 1 puts the handle on the right edge when on, and 0 on the left when off. The
        // pivot follows the anchor so the handle stays inside the bar.
        Handle.rectTransform.anchorMin = Handle.rectTransform.anchorMax = new Vector2(IsOn ? 1 : 0, 0.5f);
        Handle.rectTransform.pivot = Handle.rectTransform.anchorMin;
        // The texts swap colours. The Off text takes OnColorTxt while on, and the On text takes
        // OffColorTxt.
        OffText.color = IsOn ? OnColorTxt : OffColorTxt;
        OnText.color = IsOn ? OffColorTxt : OnColorTxt;
    }
    #endregion
}
