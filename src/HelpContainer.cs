/*
 * Picks which control help group to show each time the screen opens. A static flag set from
 * outside asks for help, which is then shown according to session and tutorial rules. Otherwise, a
 * control change since the last show, or gamepad control, shows the group for the current control.
 * Enable activates that group, closes the others and starts its view.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class HelpContainer : LifeCycleContainer
{
    /// <summary>
    /// Read and cleared on the next show, so one request shows help once.
    /// </summary>
    public static bool isViewHelp = false;

    public BaseDataLevel baseDataLevel;
    public HeroInputDetector Input;
    public HelpGroup Swipe;
    public HelpGroup Tap;
    public HelpGroup Gamepad;
    /// <summary>
    /// Set by OnChangeControl messages and cleared on the next show.
    /// </summary>
    private bool isChangeControl;
        
    public override void Init()
    {
        base.Init();
        isChangeControl = false;
        Messenger.AddListener("OnChangeControl", OnChangeControl);
    }

    public override void WhenShowScreen()
    {
        base.WhenShowScreen();

        // A help request wins and also discards a pending control change.
        if (isViewHelp)
        {
            ShowHelp();
            isChangeControl = false;
            isViewHelp = false;
            return;
        }

        if (isChangeControl)
        {            
            ViewControl(true);
            isChangeControl = false;
            return;
        }

        // With no request and no change, gamepad players still see the gamepad help, without the
        // fire hint.
        if  (Input.Control == HeroInputDetector.ControlType.Gamepad)
            ViewControl(false);
    }

    private void ShowHelp()
    {
        // Fire hints show while there are fewer than 2 sessions, fewer than 3 attempts this
        // session, or the tutorial is unfinished. For example, a third attempt in a later session
        // with the tutorial done skips them, and then tap and swipe players see no help at all.
        if (StatisticDataFile.Instance.Data.Sessions.Count < 2 ||
            StatisticDataFile.Instance.Data.CountAttemptsInCurrentSession < 3 || !baseDataLevel.isTutorialComplete)
        {
            ViewControl(true);
        }
        else
        {
            if (Input.Control == HeroInputDetector.ControlType.Gamepad)
                ViewControl(false);
        }
    }

    private void ViewControl(bool isViewFire)
    {
        switch (Input.Control)
        {
            case HeroInputDetector.ControlType.Tap:       
                Enable(Tap, isViewFire);
                break;
            case HeroInputDetector.ControlType.Swipe:
                Enable(Swipe, isViewFire);
                break;
            case HeroInputDetector.ControlType.Gamepad:
                Enable(Gamepad, isViewFire);
                break;
        }
    }
    
    private void Enable(HelpGroup enableGroup, bool isViewFire)
    {
        {
            // Every life element is cast to HelpGroup, so each one is expected to be a help group.
            foreach (var element in _lifeElements)
            {
                var group = element as HelpGroup;
                if (group == enableGroup)
                    group.gameObject.SetActive(true);
                else
                {
                    group.WhenCloseScreen();
                    group.gameObject.SetActive(false);
                }
            }
        }
        // StartView is called after activation because the base version returns early on an
        // inactive object.
        enableGroup.StartView(isViewFire);
    }

    private void OnChangeControl()
    {
        isChangeControl = true;
    }
}
