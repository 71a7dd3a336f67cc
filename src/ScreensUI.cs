/*
 * Root of the UI screens. Init lets child components initialize, maps each serialized screen by
 * its GameObject name, initializes the shop and subscribes to Messenger events that show a named
 * screen or close all screens. Other code then opens screens by name through ShowScreen or
 * re-fires hooks on GameScreen.currentScreen. Init must run before any lookup, because the table
 * is created there.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreensUI : LifeCycleContainer {

    /// <summary>
    /// Set from this object's RectTransform at the start of Init.
    /// </summary>
    public static Rect ScreenRect;
    public static string LoadingScreen = "LoadingScreen";
    public static string HudScreen = "HudScreen";
    public static string SelectControlScreen = "SelectControlScreen";
    public static string MainMenuScreen = "MainMenuScreen";
    public static string DifficultyScreen = "DifficultyScreen";
    public static string PauseScreen = "PauseScreen";
    public static string RetryScreen = "RetryScreen";
    public static string SetupSizeBtnsScreen = "SetupSizeBtnsScreen";
    public static string BestResultScreen = "BestResultScreen";
    public static string DoubleCoinsScreen = "DoubleCoinsScreen";
    public static string SettingsScreen = "SettingsScreen";
    public static string GraphicsQualityScreen = "GraphicsQualityScreen";

    [SerializeField]
    public LifeCycleContainer ShopLifeCycle;
    [SerializeField]
    GameScreen[] Screens;

    Dictionary<string, GameScreen> _tableScreen;

    /// <summary>
    /// Re-runs the show hook on the current screen, but only if its own GameObject is active.
    /// </summary>
    public void CurrentWhenOpen()
    {
        if (GameScreen.currentScreen != null && GameScreen.currentScreen.gameObject.activeSelf)
        {
            GameScreen.currentScreen.WhenShowScreen();
        }
    }

    public void CurrentWhenClose()
    {
        if (GameScreen.currentScreen != null && GameScreen.currentScreen.gameObject.activeSelf)
        {
            GameScreen.currentScreen.WhenCloseScreen();
        }
    }

    /// <summary>
    /// Indexes the table directly, so an unknown name throws KeyNotFoundException, unlike
    /// ShowScreen, which only logs.
    /// </summary>
    public GameScreen GetScreen(string nameScreen)
    {
        return _tableScreen[nameScreen];
    }

    public void ShowScreen(string nameScreen, GameScreen returnScreen = null)
    {
        if (_tableScreen.ContainsKey(nameScreen))
        {
            _tableScreen[nameScreen].Show(returnScreen);
        }
        else
        {
            Debug.LogError("No Name Screen");
        }
    }

    public void CloseScreensAll()
    {
        for (int i = 0; i < Screens.Length; i++)
        {
            Screens[i].Close(false);
        }
    }

    public override void Init()
    {
        // Stored before base.Init so the value is already in place while child components run
        // their own Init.
        ScreenRect = gameObject.GetComponent<RectTransform>().rect;
        base.Init();
        _tableScreen = new Dictionary<string, GameScreen>();
        GameScreen screen;
        for (int i = 0; i < Screens.Length; i++)
        {
            screen = Screens[i];
            screen.Parent = this;
            // Keys are GameObject names, so the name constants above must match the scene objects;
            // two screens with the same name make Dictionary.Add throw.
            _tableScreen.Add(screen.gameObject.name, screen);
        }

        // Initialized separately from the child loop in base.Init.
        ShopLifeCycle.Init();

        Messenger.AddListener<string>("ShowScreen", ShowEventScreen);
        Messenger.AddListener("CloseAllScreen", CloseScreensAll);
    }

    void ShowEventScreen(string value)
    {
        ShowScreen(value);
    }

    public void ShowFirstScreen()
    {
        // Pauses game time and turns off hero input before the first screen appears.
        Time.timeScale = 0f;
        Messenger.Broadcast("SetEnabledInputOfHero", false);
        // The flag is true only for the duration of this ShowScreen call, so the control-selection
        // screen sees it while its show hooks run; the HUD is passed as the return screen.
        SelectControllScreen.isFirstShow = true;
        ShowScreen(SelectControlScreen, _tableScreen[HudScreen]);
        SelectControllScreen.isFirstShow = false;
    }
}
