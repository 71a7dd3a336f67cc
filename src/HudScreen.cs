/*
 * In-game HUD. Showing it restores time, hero input, music and hero sounds. OnPause freezes time,
 * hides the HUD and opens settings with the HUD passed as the caller.
 */
using UnityEngine;

public class HudScreen : GameScreen
{
    public override void WhenShowScreen()
    {
        base.WhenShowScreen();
        Time.timeScale = 1;
        Messenger.Broadcast("SetEnabledInputOfHero", true);
        AudioManager.Instance.SetMusicSilences(false, 1);
        AudioManager.Instance.Sounds.Hero.OnPauseGame(false);
    }

    public override void WhenCloseScreen()
    {
        base.WhenCloseScreen();
        AudioManager.Instance.SetMusicSilences(true, 1);
    }

    public void OnPause()
    {
        AudioManager.Instance.Sounds.Hero.OnPauseGame(true);
        // Time is stopped before the HUD closes, so gameplay stays frozen while settings is open.
        Time.timeScale = 0;
        Close(false);
        AudioManager.Instance.SetMusicSilences(true, 0);
        Parent.ShowScreen(ScreensUI.SettingsScreen, this);
    }

}
