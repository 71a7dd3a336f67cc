/*
 * A gamepad press button that adds nothing to PressBtn; its overrides only call the base.
 */
using UnityEngine;

public class PressGamepad : PressBtn
{

    public override void Init()
    {
        base.Init();
    }

    protected override void OnHighlight()
    {
        base.OnHighlight();
    }
}
