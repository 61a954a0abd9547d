using System;
using System.Collections;
using UnityEngine;

// Animation d'interface jouée image par image : DoAnimation attend le délai, puis anime sur la durée
// et finit exactement sur la valeur visée.
public abstract class UIAnimation
{
    protected float mDuration;
    protected float mDelay;
    protected InterpolationType mInterpolation;
    protected bool mUnscaledTime;

    public bool isAnimated { get; protected set; }

    protected UIAnimation(float pDuration, float pDelay, InterpolationType pInterpolation = InterpolationType.Lerp, bool pUnscaledTime = false)
    {
        mDuration = pDuration;
        mDelay = pDelay;
        mInterpolation = pInterpolation;
        mUnscaledTime = pUnscaledTime;
    }

    public IEnumerator DoAnimation()
    {
        isAnimated = true;
        for (float lTime = 0; lTime < mDelay; lTime += DeltaTime)
        {
            yield return null;
        }
        yield return Animate();
        isAnimated = false;
    }

    protected abstract IEnumerator Animate();

    float DeltaTime
    {
        get { return mUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime; }
    }

    // Appelle pStep à chaque image avec l'avancement interpolé, puis avec 1 une fois la durée écoulée.
    protected IEnumerator Tween(Action<float> pStep)
    {
        for (float lTime = 0; lTime < mDuration; lTime += DeltaTime)
        {
            pStep(Interpolate(lTime / mDuration));
            yield return null;
        }
        pStep(1);
    }

    float Interpolate(float pProgress)
    {
        if (mInterpolation == InterpolationType.Berp)
        {
            // Dépasse la cible puis revient en rebondissant
            float t = Mathf.Clamp01(pProgress);
            return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        }
        return pProgress;
    }
}
