/*
 * Picks at most one centre pop-up button for the retry screen: rate, free gift, lottery,
 * quick-start ad or coin ad. Each kind has a check that flips its own toggle, so a kind is offered
 * only on alternate checks. StartView shows the chosen button and hides the rest, or hides the
 * whole pop-up when nothing is chosen. The two ad buttons subscribe to the ad manager's events,
 * and the reward handler grants coins or quick starts and then unsubscribes. Init must run first,
 * because it fills the button array and caches the save data.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using Prime31;
using UnityEngine;

public class CenterPopBtn : MonoBehaviour, ILifeCycle
{
    /// <summary>
    /// The stored value is a DateTime string; the gift button can show only once the current time
    /// is later than it.
    /// </summary>
    public const string NEXT_FREE_GIFT_DATETIME = "LAST_PICKED_BONUS_DATETIME";
    private const string IS_USER_RATED_GAME = "IS_USER_RATED_GAME";

    //----- Инспектор
    [SerializeField]
    private GameObject adMoneyCenterBtn;
    [SerializeField]
    private GameObject giftCenterBtn;
    [SerializeField]
    private GameObject lotteryCenterButton;
    [SerializeField]
    private GameObject adQuickCenterBtn;
    [SerializeField]
    private GameObject rateCenterBtn;
    [SerializeField]
    private HeroesShop heroesShop;
    [SerializeField]
    private PlayBtn playBtn;
    /// <summary>
    /// Filled in Init in a fixed order; StartView walks it to deactivate every button except the
    /// chosen one.
    /// </summary>
    GameObject[] allBtns;
    //-----
    bool isViewLottery;
    /// <summary>
    /// Each check flips its own flag every time it runs, even when it returns nothing, so the
    /// result depends on how many checks have run before.
    /// </summary>
    bool isViewGift;
    bool isViewAd;
    bool isViewRate;

    int maxHeroes;
    private SaveData _saveData;
    private StatData _statData;

    public void Init()
    {
        _saveData = SimpleSingelton<SaveDataFile>.Instance.Data;
        _statData = SimpleSingelton<StatisticDataFile>.Instance.Data;
        allBtns = new GameObject[] { adMoneyCenterBtn, giftCenterBtn, lotteryCenterButton, adQuickCenterBtn, rateCenterBtn };
        ADManager.RequestAdIfNeed(ADManager.ADType.RewardedVideo);
        // Once the save data's bought-hero count reaches this value, the lottery is no longer
        // offered.
        maxHeroes = heroesShop.Heroes.Length;

        allAnimationBtns = GetComponentsInChildren<CanvasGroupsInvisibleOnEnable>();
    }

    CanvasGroupsInvisibleOnEnable[] allAnimationBtns;
    public void WhenShowScreen()
    {
        foreach (CanvasGroupsInvisibleOnEnable item in allAnimationBtns)
        {
            item.StartInvisible();
        }
    }

    public void ViewPrize()
    {
        StartView(giftCenterBtn);
    }
    public void ViewLottery()
    {
        StartView(lotteryCenterButton);
    }

    /// <summary>
    /// Offline, only gift and then lottery are tried, since rating and ads need a connection.
    /// Online, the order is rate, gift, lottery, video, then gift and lottery again, then video
    /// again. The second gift and lottery calls flip their toggles back, so a kind skipped because
    /// its toggle went false earlier in the same pass can still be picked.
    /// </summary>
    public void ViewNormal()
    {
        GameObject view = null;
        //If Internet is not connected
        if (!CheckInternet.IsConnectedToInternet)
        {
            if (view == null) view = CheckGift();
            if (view == null) view = CheckLottery();            
            StartView(view);
            return;
        }

        view = CheckRate();
        if (view == null) view = CheckGift();
        if (view == null) view = CheckLottery();
        if (view == null) view = CheckVideo();
        if (view == null) view = CheckGift();
        if (view == null) view = CheckLottery();
        
        if (view == null) view = CheckVideo();

        StartView(view);
    }

    void StartView(GameObject btnView)
    {
        // With no button chosen (null), the whole pop-up is deactivated; otherwise it is
        // activated.
        gameObject.SetActive(btnView != null);
        foreach (GameObject btn in allBtns)
        {
            btn.SetActive(btn == btnView);
        }
    }

    public void WhenCloseScreen()
    {
        gameObject.SetActive(false);
    }

    bool IsBonusGameMinutesPassed
    {
        get
        {
            // Returns false until a next-gift time has been stored.
            if (PlayerPrefs.HasKey(NEXT_FREE_GIFT_DATETIME))
            {
                return System.DateTime.Now > System.DateTime.Parse(PlayerPrefs.GetString(NEXT_FREE_GIFT_DATETIME));

            }
            return false;
        }
    }

    GameObject CheckRate()
    {
        // Once the player has opened the review page, the rate button is never offered again.
        if (PlayerPrefs.HasKey(IS_USER_RATED_GAME) && PlayerPrefs.GetInt(IS_USER_RATED_GAME) == 1) return null;

        // Example: 4 bought heroes or a best distance of 300 qualifies, but only when there are
        // also at least 20 total attempts; 3 heroes, distance 250 and 50 attempts does not.
        bool canView = ((_saveData.CountBoughtHeroes >= 4) || (_saveData.BestDistance >= 300));
        canView &= _statData.CountTotalAttempts >= 20;        

        // The toggle flips before canView is checked, so even an eligible player sees the rate
        // button only on every other call.
        isViewRate = !isViewRate;
        if (canView && isViewRate) return rateCenterBtn;

        return null;
    }

    public void OnRateClick()
    {
        // Marks the game as rated and saves at once, so later CheckRate calls return null.
        rateCenterBtn.SetActive(false);
        Prime31.EtceteraAndroid.openReviewPageInPlayStore(false);
        PlayerPrefs.SetInt(IS_USER_RATED_GAME, 1);
        PlayerPrefs.Save();
    }

    GameObject CheckGift()
    {
        isViewGift = !isViewGift;
        if (isViewGift && IsBonusGameMinutesPassed)return giftCenterBtn;        

        return null;
    }

    GameObject CheckLottery()
    {
        // The lottery is not offered once every hero is owned; otherwise it is offered on
        // alternate calls, and only with at least 100 coins.
        if (SimpleSingelton<SaveDataFile>.Instance.Data.CountBoughtHeroes >= maxHeroes) return null;

        isViewLottery = !isViewLottery;
        if (isViewLottery && SimpleSingelton<SaveDataFile>.Instance.Data.Coins >= 100) return lotteryCenterButton;        

        return null;
    }

    /// <summary>
    /// RequestAdIfNeed returning true means a fresh request had to be made, so no video is offered
    /// this time. Players with a best distance of 300 or more and no quick starts left alternate
    /// between the quick-start and coin ads. Everyone else gets the coin ad.
    /// </summary>
    GameObject CheckVideo()
    {
        //Если видео не загрузились, то запростить снова.
        if (ADManager.RequestAdIfNeed(ADManager.ADType.RewardedVideo)) return null;
        if (SimpleSingelton<SaveDataFile>.Instance.Data.BestDistance >= 300 && _saveData.CountQuickStart < 1)
        {
            isViewAd = !isViewAd;
            return isViewAd ? adQuickCenterBtn : adMoneyCenterBtn;
        }

        return adMoneyCenterBtn;
    }

    /// <summary>
    /// Hides the pop-up first and silently stops if the fast connection check fails. Handlers are
    /// attached before the ad is shown so its result is caught.
    /// </summary>
    public void ShowAdForGold()
    {
        gameObject.SetActive(false);
        if (!CheckInternet.FastCheckInternetConnection) return;
        AddAdEvents();
        ADManager.ShowAD(ADManager.RewardType.Coin);
    }

    public void ShowAdForQuickStart()
    {
        gameObject.SetActive(false);
        if (!CheckInternet.FastCheckInternetConnection) return;
        AddAdEvents();
        ADManager.ShowAD(ADManager.RewardType.Boost);
    }

    /// <summary>
    /// Detaches both handlers first, so each AddAdEvents call yields at most one reward.
    /// </summary>
    private void OnRewardRequested(ADManager.RewardType reward)
    {
        OnAdDeclined();

        if (reward == ADManager.RewardType.Coin)
        {
            // A watched coin ad grants 20 coins, saved immediately.
            _saveData.Coins += 20;
            SimpleSingelton<SaveDataFile>.Instance.Save();

            GameAnalytics.NewDesignEvent(GameAnalyticsEvent.ViewedAdForGold);
            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", 20, "ViewAdItem", "ViewAdId");
            FlurryAnalytics.logEvent("ViewedAdForCoins");
            
        }
        else if (reward == ADManager.RewardType.Boost)
        {
            // A watched boost ad grants 5 quick starts. If the retry screen is still showing, the
            // play buttons are reset and reopened so the quick-start button appears with the new
            // count.
            _saveData.CountQuickStart += 5;
            SimpleSingelton<SaveDataFile>.Instance.Save();
            if (transform.parent.gameObject.activeInHierarchy)
            {
                playBtn.WhenFinishedClosing();
                playBtn.StartView();
            }

            GameAnalytics.NewDesignEvent(GameAnalyticsEvent.ViewedAdForHyperJump);
            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "HyperJump", 5, "ViewAdItem", "ViewAdId");
            FlurryAnalytics.logEvent("ViewedAdForHyperJump");            
        }
    }

    /// <summary>
    /// Pairs with OnAdDeclined, which removes exactly these two handlers.
    /// </summary>
    private void AddAdEvents()
    {
        ADManager.RewardRequested += OnRewardRequested;
        ADManager.AdDeclined += OnAdDeclined;
    }

    private void OnAdDeclined()
    {
        ADManager.RewardRequested -= OnRewardRequested;
        ADManager.AdDeclined -= OnAdDeclined;
    }
}
