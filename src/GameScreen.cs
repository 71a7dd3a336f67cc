/*
 * A screen that, when shown, becomes the static current screen, activates its GameObject and runs
 * the show hook inherited from LifeCycleContainer on its children. Closing runs the close hook,
 * deactivates the screen and, when asked to return, reopens the screen it was shown from.
 */
using UnityEngine;

public class GameScreen : LifeCycleContainer
{
    public static GameScreen currentScreen;

    public ScreensUI Parent { get; set; }

    protected GameScreen _returnScreen;

    public void Show(GameScreen returnScreen = null)
    {
        currentScreen = this;
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        // A null argument keeps any earlier return screen, so the Show() call made on return
        // leaves the target's own return screen in place.
        if (returnScreen != null)
        {
            _returnScreen = returnScreen;
        }
        WhenShowScreen();
    }
    public virtual void Close(bool isReturn)
    {
        if (gameObject.activeInHierarchy)
        {
            WhenCloseScreen();
            gameObject.SetActive(false);

            if (isReturn && _returnScreen != null)
            {
                _returnScreen.Show();
                // Cleared after use so a later Close(true) does not reopen the same screen twice.
                _returnScreen = null;
            }
        }
    }
}
