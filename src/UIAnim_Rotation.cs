using System.Collections;
using UnityEngine;

// Tourne un élément jusqu'à des angles d'Euler locaux.
public class UIAnim_Rotation : UIAnimation
{
    RectTransform mRectTr;
    Vector3 mEulerAngles;

    public UIAnim_Rotation(float pDuration, RectTransform pRectTr, Vector3 pEulerAngles, InterpolationType pInterpolation = InterpolationType.Lerp, float pDelay = 0) : base(pDuration, pDelay, pInterpolation)
    {
        mRectTr = pRectTr;
        mEulerAngles = pEulerAngles;
    }

    protected override IEnumerator Animate()
    {
        Vector3 lStart = mRectTr.localEulerAngles;
        return Tween(t => mRectTr.localEulerAngles = Vector3.LerpUnclamped(lStart, mEulerAngles, t));
    }
}
