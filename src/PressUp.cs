/*
 * Up touch zone, centred at 16.5% of the width and 75% of the height, flashing on PressUp.
 */
using UnityEngine;

public class PressUp : PressBtn
{
    public static Vector2 StartPos = new Vector2(0.165f, 0.75f);
    public override void Init()
    {
        base.Init();
        SetPositionFromAnchor(StartPos);
        Messenger.AddListener("PressUp", OnHighlight);
    }
}
