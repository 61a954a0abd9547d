using System.Collections;
using UnityEngine;

// Change l'alpha du CanvasGroup d'un élément (ajouté au besoin avec pAddCanvasGroup).
public class UIAnim_ChangeAlphaGroup : UIAnimation
{
    RectTransform mRectTr;
    float mAlpha;
    bool mAddCanvasGroup;

    public UIAnim_ChangeAlphaGroup(float pDuration, RectTransform pRectTr, float pAlpha, bool pUnscaledTime = false, float pDelay = 0, bool pAddCanvasGroup = false) : base(pDuration, pDelay, InterpolationType.Lerp, pUnscaledTime)
    {
        mRectTr = pRectTr;
        mAlpha = pAlpha;
        mAddCanvasGroup = pAddCanvasGroup;
    }

    protected override IEnumerator Animate()
    {
        CanvasGroup lGroup = mRectTr.GetComponent<CanvasGroup>();
        if (lGroup == null && mAddCanvasGroup)
        {
            lGroup = mRectTr.gameObject.AddComponent<CanvasGroup>();
        }
        float lStart = lGroup.alpha;
        return Tween(t => lGroup.alpha = lStart + (mAlpha - lStart) * t);
    }
}
