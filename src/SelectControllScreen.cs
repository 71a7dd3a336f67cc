using UnityEngine;

/// <summary>
/// Control choice screen. Each button calls OnSelectControl with its index in _buttons, and
/// _controls holds the control of the button at the same index. The buttons must be children of
/// this screen so that its Init initialises them.
/// </summary>
public class SelectControllScreen : GameScreen
{
    /// <summary>
    /// Set by ScreensUI.ShowFirstScreen only for the length of its Show call.
    /// </summary>
    public static bool isFirstShow = false;

    [SerializeField] private HeroInputDetector _input;
    [SerializeField] private ControlBtn[] _buttons;
    [SerializeField] private HeroInputDetector.ControlType[] _controls;

    private bool _isFirst;

    public override void WhenShowScreen()
    {
        base.WhenShowScreen();
        _isFirst = isFirstShow;
        MarkActive();
    }

    /// <summary>
    /// On the first show a choice also closes the screen, so play continues on the return screen.
    /// </summary>
    public void OnSelectControl(int index)
    {
        _input.Control = _controls[index];
        SimpleSingelton<SaveDataFile>.Instance.Save();
        Messenger.Broadcast(GameEvents.OnChangeControlInMenu);
        MarkActive();

        if (_isFirst)
        {
            Close(true);
        }
    }

    public void OnBack()
    {
        Close(true);
    }

    private void MarkActive()
    {
        for (int i = 0; i < _buttons.Length; i++)
        {
            _buttons[i].IsActive = _controls[i] == _input.Control;
        }
    }
}
