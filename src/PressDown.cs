/*
 * Down touch zone, centred at 16.5% of the width and 25% of the height, flashing on PressDown.
 */
using UnityEngine;

public class PressDown : PressBtn
{
    public static Vector2 StartPos = new Vector2(0.165f, 0.25f);
    public override void Init()
    {
        base.Init();
        SetPositionFromAnchor(StartPos);
        Messenger.AddListener("PressDown", OnHighlight);
    }
}
