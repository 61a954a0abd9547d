/*
 * Moves an element's anchored 3D position from where it stands at play time to a target.
 */
using System.Collections;
using UnityEngine;

// Déplace un élément jusqu'à une position ancrée.
public class UIAnim_GoToPosition : UIAnimation
{
    RectTransform mRectTr;
    Vector3 mPosition;

    public UIAnim_GoToPosition(float pDuration, RectTransform pRectTr, Vector3 pPosition, InterpolationType pInterpolation = InterpolationType.Lerp, float pDelay = 0) : base(pDuration, pDelay, pInterpolation)
    {
        mRectTr = pRectTr;
        mPosition = pPosition;
    }

    protected override IEnumerator Animate()
    {
        Vector3 lStart = mRectTr.anchoredPosition3D;
        // With LerpUnclamped, t outside 0-1 moves the element past the ends instead of clamping.
        return Tween(t => mRectTr.anchoredPosition3D = Vector3.LerpUnclamped(lStart, mPosition, t));
    }
}
