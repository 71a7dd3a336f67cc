/*
 * Icon for the up gamepad button. It is sized from the down area and centred at the down area's x
 * and the up area's y, both scaled to UI units.
 */
using UnityEngine;

public class PressGamepadUpIcon : PressUp
{
    public override void WhenShowScreen()
    {
        base.WhenShowScreen();

        var sizeRect = _rectTrans.sizeDelta;
        // The size only feeds the centring; sizeDelta is never set.
        sizeRect.x = (HeroInputDetector.AreaGamepadDownBtn.width / Screen.width) * ScreensUI.ScreenRect.width - 5;
        sizeRect.y = (HeroInputDetector.AreaGamepadDownBtn.height / Screen.height) * ScreensUI.ScreenRect.height;

        var locPos = _rectTrans.localPosition;
        locPos.x = (HeroInputDetector.AreaGamepadDownBtn.x / Screen.width) * ScreensUI.ScreenRect.width + ScreensUI.ScreenRect.x + 5 + sizeRect.x * 0.5f;
        locPos.y = (HeroInputDetector.AreaGamepadUpBtn.y / Screen.height) * ScreensUI.ScreenRect.height + ScreensUI.ScreenRect.y + sizeRect.y * 0.5f;
        _rectTrans.localPosition = locPos;
    }
}
