using System.Collections;
using UnityEngine;

// Change l'alpha du CanvasGroup d'un élément (ajouté au besoin avec pAddCanvasGroup), qu'il active pour apparaître
// et désactive une fois transparent.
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
        // Un élément qui apparaît est activé, un élément devenu transparent est désactivé
        if (mAlpha > 0)
        {
            mRectTr.gameObject.SetActive(true);
        }
        yield return Tween(t => lGroup.alpha = lStart + (mAlpha - lStart) * t);
        // sauf celui dont le groupe est ajouté pour le fondu : il ne fait que changer d'alpha (la météo Departemental
        // efface la barre des modules qui la contient, et doit pouvoir la faire revenir)
        if (mAlpha <= 0 && !mAddCanvasGroup)
        {
            mRectTr.gameObject.SetActive(false);
        }
    }
}
