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
        // localEulerAngles se lit entre 0 et 360 : chaque angle part d'au plus un demi-tour de sa cible
        Vector3 lRead = mRectTr.localEulerAngles;
        Vector3 lStart = new Vector3(Near(lRead.x, mEulerAngles.x), Near(lRead.y, mEulerAngles.y), Near(lRead.z, mEulerAngles.z));
        // t is passed to LerpUnclamped, so a t outside 0–1 extrapolates past the start or the
        // target.
        return Tween(t => mRectTr.localEulerAngles = Vector3.LerpUnclamped(lStart, mEulerAngles, t));
    }

    static float Near(float pAngle, float pTarget)
    {
        // Example: reading 350 with a target of 10 gives 10 + DeltaAngle(10, 350) = -10. The
        // element then turns 20° instead of 340°.
        return Mathf.Abs(pAngle - pTarget) > 180 ? pTarget + Mathf.DeltaAngle(pTarget, pAngle) : pAngle;
    }
}
