using System.Collections;
using UnityEngine;

// Change la taille d'un élément : sizeDelta, ou avec anchor la taille réelle du rectangle quelles que soient ses ancres.
// Avec ignoreWhenStop, un élément inactif prend sa taille finale sans animation.
public class UIAnim_ChangeSize : UIAnimation
{
    RectTransform mRectTr;
    Vector2 mSize;
    bool mIgnoreWhenStop;
    bool mAnchor;

    public UIAnim_ChangeSize(float pDuration, RectTransform pRectTr, Vector2 pSize, InterpolationType pInterpolation = InterpolationType.Lerp, float pDelay = 0, bool ignoreWhenStop = false, bool anchor = false) : base(pDuration, pDelay, pInterpolation)
    {
        mRectTr = pRectTr;
        mSize = pSize;
        mIgnoreWhenStop = ignoreWhenStop;
        mAnchor = anchor;
    }

    protected override IEnumerator Animate()
    {
        if (mIgnoreWhenStop && !mRectTr.gameObject.activeInHierarchy)
        {
            SetSize(mSize);
            return null;
        }
        Vector2 lStart = mAnchor ? mRectTr.rect.size : mRectTr.sizeDelta;
        return Tween(t => SetSize(lStart + (mSize - lStart) * t));
    }

    void SetSize(Vector2 pSize)
    {
        if (mAnchor)
        {
            mRectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pSize.x);
            mRectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pSize.y);
        }
        else
        {
            mRectTr.sizeDelta = pSize;
        }
    }
}
