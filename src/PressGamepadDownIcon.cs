/*
 * Icon on the down gamepad button. It is sized like the button and centred on the down touch
 * area's own pixel position scaled to UI units.
 */
using UnityEngine;

public class PressGamepadDownIcon : PressDown
{
    public override void WhenShowScreen()
    {
        base.WhenShowScreen();

        var sizeRect = _rectTrans.sizeDelta;
        // The size is used only to centre the icon; sizeDelta stays unchanged.
        sizeRect.x = (HeroInputDetector.AreaGamepadDownBtn.width / Screen.width) * ScreensUI.ScreenRect.width - 5;
        sizeRect.y = (HeroInputDetector.AreaGamepadDownBtn.height / Screen.height) * ScreensUI.ScreenRect.height - 5;
        var locPos = _rectTrans.localPosition;
        // Unlike the button, both axes include the area's offset: pixel position over screen size,
        // times the UI size, plus the UI origin, the 5-unit margin and half the size.
        locPos.x = (HeroInputDetector.AreaGamepadDownBtn.x / Screen.width) * ScreensUI.ScreenRect.width + ScreensUI.ScreenRect.x + 5 + sizeRect.x * 0.5f;
        locPos.y = (HeroInputDetector.AreaGamepadDownBtn.y / Screen.height) * ScreensUI.ScreenRect.height + ScreensUI.ScreenRect.y+5 + sizeRect.y * 0.5f;
        _rectTrans.localPosition = locPos;
    }
}
