/*
 * Tap-control help group that also shows its extra button whenever fire help is shown.
 */
using UnityEngine;

public class TapHelpGroup : HelpGroup
{
    public GameObject btn;
    public override void StartView(bool isViewFire)
    {
        base.StartView(isViewFire);
        if (isViewFire)
        {
            btn.SetActive(isViewFire);
        }
    }
}
