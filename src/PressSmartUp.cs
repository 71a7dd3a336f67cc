/*
 * The smart up button. It starts at PressUp's position, moves and highlights on PressSmartUp, and
 * only moves on PressSmartDown. Its anchors map above the anchor point.
 */
using UnityEngine;
using DG.Tweening;

public class PressSmartUp : SmartMoveBtn {

    public override void Init()
    {
        _startPos = PressUp.StartPos;
        base.Init();
        Messenger.AddListener<float>("PressSmartUp", OnPressSmart);
        Messenger.AddListener<float>("PressSmartDown", OnPressSmartAnother);
    }

    protected override float getYFromAnchor(float anchor)
    {
        // Gives the midpoint between the anchor and the top, y = (anchor + (1 - anchor) / 2) *
        // height + origin. Anchor 0.5 with a height of 800 gives 0.75 * 800 = 600.
        var temp = 1 - anchor;
        temp *= 0.5f;
        temp += anchor;
        temp *= ScreensUI.ScreenRect.height;
        return temp + ScreensUI.ScreenRect.y;
    }
}
