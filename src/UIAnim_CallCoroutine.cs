using System.Collections;

// Joue une coroutine ; sans pWait, elle est lancée à part et l'animation finit aussitôt.
public class UIAnim_CallCoroutine : UIAnimation
{
    IEnumerator mRoutine;
    bool mWait;

    public UIAnim_CallCoroutine(IEnumerator pRoutine, bool pWait = true) : base(0, 0)
    {
        mRoutine = pRoutine;
        mWait = pWait;
    }

    protected override IEnumerator Animate()
    {
        if (!mWait)
        {
            CoroutineObject.GetInstance().StartCoroutine(mRoutine);
            return null;
        }
        return mRoutine;
    }
}
