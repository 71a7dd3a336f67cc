/*
 * The smart down button. It starts at PressDown's position, moves and highlights on
 * PressSmartDown, and only moves on PressSmartUp. Its anchors map into the lower half of the UI.
 */
using UnityEngine;
using DG.Tweening;

public class PressSmartDown : SmartMoveBtn {

    public override void Init()
    {
        _startPos = PressDown.StartPos;
        base.Init();
        Messenger.AddListener<float>("PressSmartDown", OnPressSmart);
        Messenger.AddListener<float>("PressSmartUp", OnPressSmartAnother);
    }

    protected override float getYFromAnchor(float anchor)
    {
        // Half-height mapping: anchor 0.5 with a UI height of 800 gives 200 above the rect's
        // origin y.
        return ScreensUI.ScreenRect.height * anchor * 0.5f + ScreensUI.ScreenRect.y;
    }
}
