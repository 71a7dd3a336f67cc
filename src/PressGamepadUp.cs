/*
 * The up gamepad button. It highlights on PressUp messages with the dimmer alpha range, and on
 * show takes its size from the down touch area and sits at the up area's height.
 */
using UnityEngine;

public class PressGamepadUp : PressGamepad
{

    public override void Init()
    {
        base.Init();
        
        Messenger.AddListener("PressUp", OnHighlight);

        MaxAlphaHighlight = 0.3f;
        MinAlphaHighlight = 0.15f;
    }

    public override void WhenShowScreen()
    {
        base.WhenShowScreen();


        var sizeRect = _rectTrans.sizeDelta;
        sizeRect.x = (HeroInputDetector.AreaGamepadDownBtn.width / Screen.width) * ScreensUI.ScreenRect.width - 5;
        // The height comes from the down area with no 5-unit trim, while the width is trimmed.
        sizeRect.y = (HeroInputDetector.AreaGamepadDownBtn.height / Screen.height) * ScreensUI.ScreenRect.height;
        _rectTrans.sizeDelta = sizeRect;
        
        var locPos = _rectTrans.localPosition;
        locPos.x = ScreensUI.ScreenRect.x + 5 + sizeRect.x * 0.5f;
        // y is the up area's pixel y scaled to UI units plus the UI origin, plus half the height
        // to centre the button; x keeps the left margin.
        locPos.y = (HeroInputDetector.AreaGamepadUpBtn.y / Screen.height) * ScreensUI.ScreenRect.height + ScreensUI.ScreenRect.y + sizeRect.y * 0.5f;
        _rectTrans.localPosition = locPos;
    }
}
