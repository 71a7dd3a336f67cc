/*
 * Boots the game and switches between its top-level modes. The Init coroutine loads saved data and
 * statistics and starts a session. It then sets up audio, UI, anti-cheat, analytics and the
 * lottery, may show a start-up interstitial, initializes the 3D world and the shop, and finally
 * opens the shop. RestartGame rebuilds and starts a round through StartGame. The open and close
 * methods toggle the shop, lottery, UI, world objects and multitouch. Finished attempts are
 * reported to GameAnalytics and Flurry.
 */
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using CodeStage.AntiCheat.Detectors;

public class RootLauncher : MonoBehaviour
{
    /// <summary>
    /// Static, so any script can read it without a reference; only OnCheatingDetected sets it, and
    /// nothing here resets it.
    /// </summary>
    private static bool _isCheating = false;
    public static bool isCheating
    {
        get { return _isCheating; }
        private set { _isCheating = value; }
    }

    [SerializeField]
    private CheckInternet _checkInternet;
    [SerializeField]
    private Optimization _optimization;
    [SerializeField]
    private World3D _world3D;
    [SerializeField]
    private ScreensUI _screenUI;
    [SerializeField]
    private ShopManager _shop;
    [SerializeField]
    private GravityLottery _gravityLottery;
    [SerializeField]
    private HeroesCollection _heroesCollection;
    [SerializeField]
    private AudioManager _audio;

    private bool isInit = false;

    private string idSession;
    private string idAttempt;

    private bool isRestart;
    private bool _canShowShop;
    private Dictionary<string, string> dictFinishAttempt;

    private int _adRequestAttempts = 2;

    void Start()
    {
        if (!isInit)
        {

            StartCoroutine(Init());
        }
    }

    void Update()
    {
        //////////////// quit game by buttom ESC/////////////////
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape pauses a running round when the HUD is visible, and otherwise quits the
            // application.
            var hud = _screenUI.GetScreen(ScreensUI.HudScreen) as HudScreen;
            if (hud.gameObject.activeSelf)
            {
                hud.OnPause();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Focus changes are ignored until Init sets isInit, because screens and world may not be
        // ready yet.
        if (!isInit)
        {
            return;
        }

        if (focusStatus)
        {
            _checkInternet.Check();

            var hud = _screenUI.GetScreen(ScreensUI.HudScreen) as HudScreen;
            // Regaining focus during a round opens the pause instead of resuming directly. An open
            // settings screen keeps time stopped, and any other screen resumes it.
            if (hud.gameObject.activeSelf)
            {
                hud.OnPause();
            }
            else if (_screenUI.GetScreen(ScreensUI.SettingsScreen).gameObject.activeSelf)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
        else
        {
            // Losing focus freezes game time.
            Time.timeScale = 0;
        }
    }

    private IEnumerator Init()
    {
        isRestart = false;

        _checkInternet.Init();

        // The data singletons are initialized before the session is created, and both files are
        // saved right after the new session is added.
        SimpleSingelton<BalanceData>.Instance.Init();
        SimpleSingelton<SaveDataFile>.Instance.Init();
        SimpleSingelton<StatisticDataFile>.Instance.Init();
        SimpleSingelton<StatisticDataFile>.Instance.Data.CreateSession();
        {
            SimpleSingelton<SaveDataFile>.Instance.Save();
            SimpleSingelton<StatisticDataFile>.Instance.Save();
        }

        _audio.Init();
        _optimization.Init();
        _screenUI.Init();
        _screenUI.CloseScreensAll();
        _screenUI.ShowScreen(ScreensUI.LoadingScreen);

        // These yields spread the start-up work over several frames.
        yield return null;

        //antiCheat
        StartAntiCheat();

        // "ItemPicked" is a raw string rather than a GameEvents constant, so its broadcaster must
        // use the same literal.
        Messenger.AddListener<int>("ItemPicked", OnItemPickedAndPlay);
        Messenger.AddListener<AttemptStatInfo>(GameEvents.OnHeroDiedStats, onFinishAttempt);

        yield return null;

        //fluri
        dictFinishAttempt = new Dictionary<string, string>();
        // The keys are created once here, and onFinishAttempt only overwrites their values, so the
        // same dictionary is reused for every attempt.
        dictFinishAttempt.Add("Hero", string.Empty);
        dictFinishAttempt.Add("Distance", string.Empty);
        dictFinishAttempt.Add("TimePlayed", string.Empty);
        dictFinishAttempt.Add("CoinsEarned", string.Empty);
        dictFinishAttempt.Add("CubesDestroyed", string.Empty);
        dictFinishAttempt.Add("ShieldEarned", string.Empty);
        dictFinishAttempt.Add("BulletEarned", string.Empty);
        dictFinishAttempt.Add("BulletFired", string.Empty);
        FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);

        _gravityLottery.Init();

        SocialServices.SocialServiceBinder.InitInstance();

        _audio.Music.PlayMenuLoop();

        yield return null;
        // A start-up interstitial is tried only after more than 3 recorded sessions and with a
        // connection; otherwise the shop may open as soon as the world is ready.
        if (SimpleSingelton<StatisticDataFile>.Instance.Data.Sessions.Count > 3 && CheckInternet.IsConnectedToInternet)
        {
            //show inter at start after 3 sessions

            ADManager.AdRecieveRequestCompleted += AdRecieveRequestCompleted;

            if (ADManager.IsAdAvailable(ADManager.ADType.Interstitial))
            {
                // A cached ad is shown at once by calling the completion handler directly, and
                // this call still uses up one of the request attempts.
                AdRecieveRequestCompleted(ADManager.ADType.Interstitial, true);
            }
            else
            {
                ADManager.RequestAD(ADManager.ADType.Interstitial);
            }
        }
        else
        {
            _canShowShop = true;
        }

        yield return StartCoroutine(_world3D.Init());

        // Waits until AdRecieveRequestCompleted has shown an ad or given up; when the ad path is
        // skipped, the flag is already true.
        while (!_canShowShop)
        {
            yield return null;
        }

        // Set before the shop opens, so focus handling is active from here on.
        isInit = true;

        _shop.Init();

        // Polls once per frame until the shop module reports that it is ready.
        while (!_shop.ShopModul.IsInited)
        {
            yield return null;
        }

        // The start-up shop opens with isEnableBack false; leaving it goes through item picking,
        // which closes the shop and restarts the game.
        OpenShop(false);

        _screenUI.CloseScreensAll();
        // RemoveTittleScreen is broadcast last, after every screen has been closed.
        Messenger.Broadcast(GameEvents.RemoveTittleScreen);
    }

    private void AdRecieveRequestCompleted(ADManager.ADType type, bool success)
    {
        // _adRequestAttempts starts at 2. A failure that leaves 1 requests again, and a second
        // failure leaves 0, so the handler unsubscribes and lets the shop open without an ad.
        // Success unsubscribes, shows the interstitial and unblocks Init.
        _adRequestAttempts--;

        if (success)
        {
            ADManager.AdRecieveRequestCompleted -= AdRecieveRequestCompleted;
            ADManager.ShowAD(ADManager.ADType.Interstitial);
            _canShowShop = true;
        }
        else if (_adRequestAttempts > 0)
        {
            ADManager.RequestAD(ADManager.ADType.Interstitial);
        }
        else
        {
            ADManager.AdRecieveRequestCompleted -= AdRecieveRequestCompleted;
            _canShowShop = true;
        }
    }

    private void StartAntiCheat()
    {
        ObscuredCheatingDetector.StartDetection(OnCheatingDetected);
    }

    public void OnCheatingDetected()
    {
        isCheating = true;
    }

    public void RestartGame(bool isQuickStart)
    {
        // Ignores calls while an earlier StartGame coroutine is still running; StartGame clears
        // isRestart at its end.
        if (isRestart)
        {
            return;
        }

        isRestart = true;
        _screenUI.CloseScreensAll();
        _screenUI.ShowScreen(ScreensUI.LoadingScreen);

        StartCoroutine(StartGame(isQuickStart));

    }

    private IEnumerator StartGame(bool isQuickStart)
    {
        // World3D.Dispose returns at once when nothing was set up, so the first round takes the
        // same path as a restart.
        _world3D.Dispose();

        yield return null;

        yield return StartCoroutine(_world3D.Setup());
        yield return null;

        // Forces a garbage collection between building the level and starting play, while the
        // loading screen is still shown.
        GC.Collect();
        yield return null;

        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "Heroes", _heroesCollection.GetCurrentNameHero());
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "Sound", SimpleSingelton<SaveDataFile>.Instance.Data.SoundsAndMusic.ToString());
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "Control", SimpleSingelton<SaveDataFile>.Instance.Data.ControlType.ToString());
        yield return StartCoroutine(_world3D.StartGame(isQuickStart));
        _screenUI.CloseScreensAll();
        // Help is shown only for a normal start, not for a quick start.
        HelpContainer.isViewHelp = !isQuickStart;
        // The first screen appears only on the first attempt of the very first recorded session;
        // every other start goes straight to the HUD.
        if (SimpleSingelton<StatisticDataFile>.Instance.Data.Sessions.Count == 1 && SimpleSingelton<StatisticDataFile>.Instance.Data.CountAttemptsInCurrentSession == 0)
        {
            _screenUI.ShowFirstScreen();
        }
        else
        {
            _screenUI.ShowScreen(ScreensUI.HudScreen);
        }

        if (AudioManager.Instance.Sounds.Hero.IsHeroWithoutMusic)
            AudioManager.Instance.Music.Stop();
        else
            _audio.Music.PlayMainLoop();

        isRestart = false;
    }

    public void OpenShop(bool isEnableBack = true)
    {
        // Multitouch is off while the shop or the lottery is open, and comes back on when they
        // close.
        Input.multiTouchEnabled = false;
        // The current screen is told it is closing and the 3D world is hidden; CloseShop reverses
        // each step and reactivates GameScreen.currentScreen.
        _screenUI.CurrentWhenClose();
        _world3D.gameObject.SetActive(false);

        _screenUI.ShopLifeCycle.WhenShowScreen();
        _shop.ShopModul.Open();
        _shop.ShopHeroes.EnableAnimators(false, _heroesCollection.IndexHero);
        _shop.ShopModul.OpenAndSelectElement(_heroesCollection.IndexHero, isEnableBack);
    }

    public void CloseShop()
    {
        Input.multiTouchEnabled = true;
        _screenUI.ShopLifeCycle.WhenCloseScreen();
        _shop.ShopHeroes.EnableAnimators(true);
        _shop.ShopModul.Close();

        GameScreen.currentScreen.gameObject.SetActive(true);

        _screenUI.CurrentWhenOpen();
        _world3D.gameObject.SetActive(true);
    }

    public void OpenGravityLottery(bool isHero = true)
    {
        Input.multiTouchEnabled = false;
        
        _screenUI.CurrentWhenClose();
        // Unlike the shop, the lottery also hides the whole UI object, which CloseGravityLottery
        // turns back on.
        _screenUI.gameObject.SetActive(false);
        _world3D.gameObject.SetActive(false);

        _screenUI.ShopLifeCycle.WhenShowScreen();
        _gravityLottery.Open(isHero);
    }

    public void CloseGravityLottery()
    {
        Input.multiTouchEnabled = true;

        _gravityLottery.Close();
        _screenUI.gameObject.SetActive(true);

        GameScreen.currentScreen.gameObject.SetActive(true);

        _screenUI.CurrentWhenOpen();
        _world3D.gameObject.SetActive(true);
    }

    public void CloseGravityLotteryAndPlay()
    {
        CloseGravityLottery();
        RestartGame(false);
    }

    private void OnItemPickedAndPlay(int indexHero)
    {
        // The picked index is not used here; the shop closes and a normal, non-quick round starts.
        CloseShop();
        RestartGame(false);
    }

    private void onFinishAttempt(AttemptStatInfo stat)
    {
        // The GameAnalytics events go out from a coroutine one frame apart, while the Flurry event
        // is logged at once.
        StartCoroutine(SendGameAnalRoundInfo(stat));

        //fluri
        dictFinishAttempt["Hero"] = stat.NameHero;
        dictFinishAttempt["Distance"] = stat.Distance.ToString();
        dictFinishAttempt["TimePlayed"] = stat.TimePlayed.ToString();
        dictFinishAttempt["CoinsEarned"] = stat.Coin.ToString();
        dictFinishAttempt["CubesDestroyed"] = stat.CubesDestroyed.ToString();
        dictFinishAttempt["ShieldEarned"] = stat.Shield.ToString();
        dictFinishAttempt["BulletEarned"] = stat.Bullet.ToString();
        dictFinishAttempt["BulletFired"] = stat.Fired.ToString();
        FlurryAnalytics.logEvent("FinishAttempt", dictFinishAttempt, false);
    }

    /// <summary>
    /// отправить в аналитику инфу что было собрано в раунде.
    /// </summary>
    private IEnumerator SendGameAnalRoundInfo(AttemptStatInfo stat)
    {
        // Coins, earned fireballs, shields and destroyed cubes are reported as sources, and fired
        // fireballs as a sink. The round ends with a completed progression event that carries the
        // distance.
        yield return null;
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", stat.Coin, "RoundItem", "RoundId");
        yield return null;
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Fireball", stat.Bullet, "RoundItem", "RoundId");
        yield return null;
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Shield", stat.Shield, "RoundItem", "RoundId");
        yield return null;
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "CubDestroyed", stat.CubesDestroyed, "RoundItem", "RoundId");
        yield return null;
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "Fireball", stat.Fired, "RoundItem", "RoundId");
        yield return null;
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "Heroes", stat.NameHero, stat.Distance);
        yield return null;
    }
}
