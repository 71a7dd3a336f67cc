/*
 * Main menu whose controls button freezes time and opens control selection.
 */
using UnityEngine;

public class MainMenuScreen : GameScreen
{
    public void OnControls()
    {
        Time.timeScale = 0;
        Parent.ShowScreen(ScreensUI.SelectControlScreen, null);
    }
}
