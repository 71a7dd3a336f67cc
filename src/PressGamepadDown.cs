/*
 * The down gamepad button. It highlights on PressDown messages with a dimmer alpha range, and on
 * each show sizes itself to the down-button touch area and sits at the bottom-left of the UI rect.
 */
using UnityEngine;

public class PressGamepadDown : PressGamepad {

    public override void Init()
    {
        base.Init();
         Messenger.AddListener("PressDown", OnHighlight);

        
        MaxAlphaHighlight = 0.3f;
        MinAlphaHighlight = 0.15f;
    }

    public override void WhenShowScreen()
    {
        base.WhenShowScreen();


        var sizeRect = _rectTrans.sizeDelta;
        // Pixel sizes become UI units by their share of the screen. For example, a 540-pixel area
        // on a 1080-pixel screen with a UI width of 800 gives 400, less a 5-unit margin.
        sizeRect.x = (HeroInputDetector.AreaGamepadDownBtn.width / Screen.width) * ScreensUI.ScreenRect.width - 5;
        sizeRect.y = (HeroInputDetector.AreaGamepadDownBtn.height / Screen.height) * ScreensUI.ScreenRect.height -5;
        _rectTrans.sizeDelta = sizeRect;

        var locPos = _rectTrans.localPosition;
        // The centre is 5 units in from the UI rect's left and bottom edges plus half the size, so
        // the button's edges sit on the margin.
        locPos.x = ScreensUI.ScreenRect.x + 5 + sizeRect.x * 0.5f;
        locPos.y = ScreensUI.ScreenRect.y + 5 + sizeRect.y*0.5f;
        _rectTrans.localPosition = locPos;
    }
}
