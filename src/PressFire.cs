/*
 * Fire touch zone that flashes on PressFire. It is centred vertically and in the middle of the
 * screen area to the right of the move/fire split.
 */
using UnityEngine;

public class PressFire : PressBtn
{
    public override void Init()
    {
        base.Init();
        Messenger.AddListener("PressFire", OnHighlight);

        var screenRect = ScreensUI.ScreenRect;
        var trans = _rectTrans;
        var pos = trans.localPosition;

        // Example: width 1000 at x 0 with anchor 0.4 gives 400 + 300 = 700, the middle of 400 to
        // 1000.
        pos.x = (screenRect.width * HeroInputDetector.MoveAndFireButtonsAnchor) + ((screenRect.width - screenRect.width * HeroInputDetector.MoveAndFireButtonsAnchor)*0.5f) + screenRect.x;
        pos.y = screenRect.height * 0.5f + screenRect.y;
        trans.localPosition = pos;
    }
}
