/*
 * Plays its animations together as a single animation. Each child's DoAnimation starts as its own
 * coroutine on the shared CoroutineObject. The group then waits on each one in turn, so it ends
 * when the slowest child finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Joue ses animations en même temps et finit avec la plus longue.
public class UIAnim_Group : UIAnimation
{
    protected List<UIAnimation> mAnimations = new List<UIAnimation>();

    /// <summary>
    /// The group's own duration is 0, so its length comes only from its children.
    /// </summary>
    public UIAnim_Group(bool pUnscaledTime = false, float pDelay = 0) : base(0, pDelay, InterpolationType.Lerp, pUnscaledTime)
    {
    }

    public void AddAnimation(UIAnimation pAnimation)
    {
        mAnimations.Add(pAnimation);
    }

    protected override IEnumerator Animate()
    {
        List<Coroutine> lRunning = new List<Coroutine>();
        foreach (UIAnimation lAnimation in mAnimations)
        {
            lRunning.Add(CoroutineObject.GetInstance().StartCoroutine(lAnimation.DoAnimation()));
        }
        foreach (Coroutine lCoroutine in lRunning)
        {
            yield return lCoroutine;
        }
    }
}
