/*
 * Offers the player triple coins for a rewarded ad. The run's coin count is set from outside and
 * shown on screen. ShowAdForGold hides the screen; with internet it subscribes to the ad events
 * and requests a coin ad, and without internet it goes straight on. A Coin reward adds three times
 * the run coins, saves, and logs analytics. Every path removes the ad handlers and opens the retry
 * screen. FadeBack brings the background alpha up to its Init value.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using LeanCloud_subset;
using Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Prime31;

public class DoubleCoinsScreen : GameScreen
{
    private const float TimeFadeToBackground = 0.5f;

    /// <summary>
    /// Coins from the finished run, set from outside before show. The value is shown as is and
    /// tripled only when the reward arrives.
    /// </summary>
    public static int _coins;
    public static int Coins
    {
        get {return _coins;}
        set {_coins = value;}
    }

    private int TripleCoins
    {
        // For example, 40 run coins add 120 when the reward arrives.
        get { return _coins * 3; }
    }

    [SerializeField] private Text textCoins;

    private SaveData _saveData;

    /// <summary>
    /// Assigned in Init, so the static BeginFadeBack needs Init to have run first.
    /// </summary>
    private static DoubleCoinsScreen instance;

    [SerializeField] private Image backImg;
    private Color backColor;
    private float alphaBackColor;

    public static void BeginFadeBack()
    {
        instance.StartFadeBack();
    }

    public void StartFadeBack()
    {
        StartCoroutine(FadeBack());
    }

    private IEnumerator FadeBack()
    {
        backColor.a = 0;
        backImg.color = backColor;

        float t = 0;

        while (t <= TimeFadeToBackground)
        {
            backColor.a = alphaBackColor * Easing.EaseIn(t / TimeFadeToBackground, EasingType.Linear);
            backImg.color = backColor;
            yield return null;
            t += Time.deltaTime;
        }

        backColor.a = alphaBackColor;
        backImg.color = backColor;
    }

    public override void Init()
    {
        base.Init();

        _saveData = SaveDataFile.Instance.Data;
        instance = this;
        backColor = backImg.color;
        alphaBackColor = backImg.color.a;
    }

    public override void WhenShowScreen()
    {
        base.WhenShowScreen();
        textCoins.text = _coins.ToString();
    }

    public override void WhenCloseScreen()
    {
        base.WhenCloseScreen();
    }

    public void ShowAdForGold()
    {
        // Hides this screen before the ad; without internet it goes straight on to the next screen.
        gameObject.SetActive(false);
        
        if (CheckInternet.FastCheckInternetConnection)
        {
            // Both handlers are added for each request and removed again in
            // DisposeADManagerEvents, whichever of them fires.
            ADManager.RewardRequested += OnRewardRequested;
            ADManager.AdDeclined += OpenNextScreen;
            ADManager.ShowAD(ADManager.RewardType.Coin);
        }
        else
        {
            OpenNextScreen();
        }
    }

    private void DisposeADManagerEvents()
    {
        ADManager.RewardRequested -= OnRewardRequested;
        ADManager.AdDeclined -= OpenNextScreen;
    }

    private void OnRewardRequested(ADManager.RewardType reward)
    {
        // Handlers are removed before anything else, so no further reward reaches this screen
        // until the next request.
        DisposeADManagerEvents();

        // A reward of another type still leads on to the retry screen but adds no coins.
        if (reward == ADManager.RewardType.Coin)
        {
            _saveData.Coins += TripleCoins;
            // The save is written straight after the coins are added.
            SaveDataFile.Instance.Save();
            GameAnalytics.NewDesignEvent(GameAnalyticsEvent.ViewedAdForTriple);
            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,"Coin", TripleCoins,"ViewAdItem","ViewAdId");
            var parameters = new Dictionary<string, string>();
            parameters.Add("TrippleCoins", TripleCoins.ToString());
            FlurryAnalytics.logEvent("TrippleCoins", parameters);
        }

        OpenNextScreen();
    }

    public void OpenNextScreen()
    {
        // Removing the handlers here also covers the decline and no-internet paths. Removing a
        // delegate that was never added does nothing for a C# event.
        DisposeADManagerEvents();
        Messenger.Broadcast("CloseAllScreen");
        Messenger.Broadcast("ShowScreen", ScreensUI.RetryScreen);
    }
}
