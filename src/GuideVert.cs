using UnityEngine;

/// <summary>
/// Vertical guide line at a third of the width, as tall as the UI rectangle.
/// </summary>
public class GuideVert : SmartMoveBtn {

    public override void Init()
    {
        _startPos = new UnityEngine.Vector2(HeroInputDetector.MoveAndFireButtonsAnchor, 0.5f);
        base.Init();

        SetPositionFromAnchor(_startPos);

        var sizeRect = _rectTrans.sizeDelta;
        sizeRect.x = 3;
        sizeRect.y = ScreensUI.ScreenRect.height;
        _rectTrans.sizeDelta = sizeRect;
    }
}
