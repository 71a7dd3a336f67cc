/*
 * Gamepad help that appears at full opacity at once and shows or hides the fire-button hint.
 * Unlike the base StartView, it starts no timed fade.
 */
using UnityEngine;
using Utils;

public class GamepadHelpGroup : HelpGroup {

    public AnimationPadFire btn;

    public override void StartView(bool isViewFire)
    {
        gameObject.SetActive(true);
        _canvasGroup.alpha = 1;
        if (isViewFire)
        {
            btn.StartView();
        }
        else btn.gameObject.SetActive(false);
    }
}
