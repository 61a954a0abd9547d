/*
 * Moves a RectTransform's anchored position by a fixed distance along one axis over the
 * animation's duration.
 */
using System.Collections;
using UnityEngine;

// Fait glisser un élément d'une distance, horizontalement ou verticalement.
public class UIAnim_Slide : UIAnimation
{
    RectTransform mRectTr;
    Vector2 mOffset;

    public UIAnim_Slide(float pDuration, RectTransform pRectTr, AnimOrientation pOrientation, float pDistance, InterpolationType pInterpolation, float pDelay) : base(pDuration, pDelay, pInterpolation)
    {
        mRectTr = pRectTr;
        mOffset = pOrientation == AnimOrientation.Horizontal ? new Vector2(pDistance, 0) : new Vector2(0, pDistance);
    }

    protected override IEnumerator Animate()
    {
        // The start is read when Animate is called, after the delay, so the slide is relative to
        // where the element is then. For example, a start of (0,50) with a horizontal distance of
        // 200 ends at exactly (200,50).
        Vector2 lStart = mRectTr.anchoredPosition;
        return Tween(t => mRectTr.anchoredPosition = lStart + mOffset * t);
    }
}
