/*
 * Plays the group's animations in list order, waiting for each one's DoAnimation coroutine, delay
 * included, to finish before the next starts.
 */
using System.Collections;

// Joue ses animations l'une après l'autre.
public class UIAnim_Sequence : UIAnim_Group
{
    public UIAnim_Sequence(bool pUnscaledTime = false, float pDelay = 0) : base(pUnscaledTime, pDelay)
    {
    }

    protected override IEnumerator Animate()
    {
        foreach (UIAnimation lAnimation in mAnimations)
        {
            yield return lAnimation.DoAnimation();
        }
    }
}
