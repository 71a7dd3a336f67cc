/// <summary>
/// Draws a horizontal guide line as wide as the move-and-fire area and 3 units tall. It starts at a
/// fixed anchor and slides vertically to the anchor of each PressSmartUp or PressSmartDown message,
/// using the base mapping from anchor to height.
/// </summary>
public class GuideHor : SmartMoveBtn {

    public override void Init()
    {
        _startPos = new UnityEngine.Vector2(0.165f, 0.5f);
        base.Init();

        var sizeRect = _rectTrans.sizeDelta;
        sizeRect.x = HeroInputDetector.MoveAndFireButtonsAnchor*ScreensUI.ScreenRect.width;
        sizeRect.y = 3;
        _rectTrans.sizeDelta = sizeRect;

        SetPositionFromAnchor(_startPos);

        Messenger.AddListener<float>("PressSmartUp", OnSmartHor);
        Messenger.AddListener<float>("PressSmartDown", OnSmartHor);
    }

    private void OnSmartHor(float anchor)
    {
        MoveToY(getYFromAnchor(anchor));
    }
}
