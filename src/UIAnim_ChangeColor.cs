/*
 * Tweens the color of an element's Graphic toward a target color, in scaled or unscaled time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Change la couleur du Graphic (Image, Text...) d'un élément.
public class UIAnim_ChangeColor : UIAnimation
{
    RectTransform mRectTr;
    Color mColor;

    public UIAnim_ChangeColor(RectTransform pRectTr, float pDuration, Color pColor, bool pUnscaledTime = false) : base(pDuration, 0, InterpolationType.Lerp, pUnscaledTime)
    {
        mRectTr = pRectTr;
        mColor = pColor;
    }

    protected override IEnumerator Animate()
    {
        Graphic lGraphic = mRectTr.GetComponent<Graphic>();
        // The start color is read when the animation plays, not when it is built.
        Color lStart = lGraphic.color;
        return Tween(t => lGraphic.color = lStart + (mColor - lStart) * t);
    }
}
