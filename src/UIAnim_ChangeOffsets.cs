/*
 * Tweens a stretched element's offsetMin and offsetMax together from their values at play time.
 */
using System.Collections;
using UnityEngine;

// Change les marges (offsetMin, offsetMax) d'un élément étiré.
public class UIAnim_ChangeOffsets : UIAnimation
{
    RectTransform mRectTr;
    Vector2 mOffsetMin;
    Vector2 mOffsetMax;

    public UIAnim_ChangeOffsets(float pDuration, RectTransform pRectTr, Vector2 pOffsetMin, Vector2 pOffsetMax) : base(pDuration, 0)
    {
        mRectTr = pRectTr;
        mOffsetMin = pOffsetMin;
        mOffsetMax = pOffsetMax;
    }

    protected override IEnumerator Animate()
    {
        Vector2 lStartMin = mRectTr.offsetMin;
        Vector2 lStartMax = mRectTr.offsetMax;
        return Tween(t =>
        {
            // Both corners share one t, so at t = 0.5 an offsetMin going from (0,0) to (20,10)
            // sits at (10,5).
            mRectTr.offsetMin = lStartMin + (mOffsetMin - lStartMin) * t;
            mRectTr.offsetMax = lStartMax + (mOffsetMax - lStartMax) * t;
        });
    }
}
