using System;
using System.Collections;

// Appelle une action, par exemple entre deux animations d'une séquence.
public class UIAnim_CallAction : UIAnimation
{
    Action mAction;

    public UIAnim_CallAction(Action pAction) : base(0, 0)
    {
        mAction = pAction;
    }

    protected override IEnumerator Animate()
    {
        mAction();
        yield break;
    }
}
