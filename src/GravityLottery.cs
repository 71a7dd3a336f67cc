/*
 * Runs one lottery round in which the player either spends 100 coins on a random hero or collects
 * a timed coin gift. Init runs once at startup: it stores a gift time if none exists, prepares the
 * hero preview and child views, and hides the screen. Open shows the screen, resets the core view,
 * the opening logic and the cubes, hides the result controls, and starts Begin. Begin settles the
 * prize, saves, starts the cube physics and the winds, and enables the idle help hint. Update
 * shows that hint after TimeHelp seconds without a touch and hides it on any touch, and Close
 * stops everything and hands off to the opening logic.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;
using System;
using Localization;

using Notifications;
using GameAnalyticsSDK;

public class GravityLottery : MonoBehaviour {
    public float TimeHelp = 6f;

    /// <summary>
    /// Hero rolled in the last hero round, or -1 before any. GetRandomHero avoids repeating it in
    /// its unrestricted branch, and PlayThisHero broadcasts it.
    /// </summary>
    private int idHero = -1;

    public GameObject samsaraForces;
    public PokemonCubes pokemonCubes;
    public GravityCoreView coreView;
    public PokemonOpen logicOpen;
    public WindStart wind1;
    public WindStart wind2;
    public GameObject Hero;
    public HeroesShop heroesShop;
    public GameObject backBtn;
    public GameObject playBtn;
    public GameObject okBtn;
    public GameObject help;
    public GameObject heroName;
    public GameObject coinsName;
    public Shop.Shop shop;
    public Material matCube;
    public Texture textureSurprise;
    public Texture textureGift;
    public UnityEngine.UI.Text heroDescTxt;

    /// <summary>
    /// Set only at the end of Begin; until then Update never shows the idle hint.
    /// </summary>
    private bool isBegin;
    private UnityEngine.UI.Text heroTxt;
    private UnityEngine.UI.Text coinsTxt;
    /// <summary>
    /// Time of the last touch or of the hint being hidden; Update measures idle time from it.
    /// </summary>
    private float lastinput;

    private bool _isHeroSurprise;
    private Coroutine helpCorotine;

    public void Init() {
        isBegin = false;

        // Written only when no value exists, so a first run stores the current time as the gift
        // time.
        if(!PlayerPrefs.HasKey("LAST_PICKED_BONUS_DATETIME")) {
            PlayerPrefs.SetString("LAST_PICKED_BONUS_DATETIME", DateTime.Now.ToString());
            PlayerPrefs.Save();
        }

        NotificationManager.ResetBadge();

        heroesShop.InitHeroForLottery();

        heroTxt = heroName.GetComponent<UnityEngine.UI.Text>();
        coinsTxt = coinsName.GetComponent<UnityEngine.UI.Text>();

        wind1.Init();
        wind2.Init();

        samsaraForces.SetActive(false);

        logicOpen.Init();
        pokemonCubes.Init();
        coreView.Init();

        gameObject.SetActive(false);
    }

    public void Open(bool isHeroSurprise) {
        AudioManager.Instance.Sounds.LotteryStart.Play(false);

        _isHeroSurprise = isHeroSurprise;

        gameObject.SetActive(true);

        coreView.Restore(isHeroSurprise);
        samsaraForces.SetActive(false);

        logicOpen.Restore(_isHeroSurprise);
        pokemonCubes.Restore();
        pokemonCubes.gameObject.SetActive(true);

        backBtn.SetActive(false);
        playBtn.SetActive(false);
        okBtn.SetActive(false);
        help.SetActive(false);
        heroName.SetActive(false);
        coinsName.SetActive(false);

        matCube.mainTexture = isHeroSurprise ? textureSurprise : textureGift;

        isBegin = false;

        StartCoroutine(Begin());
    }

    /// <summary>
    /// Метод выбора героя
    /// </summary>
    /// <returns> int id Героя </returns>
    private int GetRandomHero() {
        int randomSelection;
        int heroCount = heroesShop.Heroes.Length;

        StatData _statData = SimpleSingelton<StatisticDataFile>.Instance.Data;
        SaveData _saveData = SimpleSingelton<SaveDataFile>.Instance.Data;

        // если менее 2х попыток в Лотерее или неудачных попыток больше 3, и не купили всех героев
        var rule = ((_statData.LotterySpinCount < 2)
            || (_statData.LotteryBadTrySequence > 3))
            && (_saveData.CountBoughtHeroes != heroCount);

        if(rule) {
            // выбираем некупленного героя
            do {
                // Integer Random.Range excludes its upper bound, so picks run from 1 to heroCount
                // - 1 and index 0 is never chosen.
                randomSelection = UnityEngine.Random.Range(1, heroCount);
            } while(_saveData.isHeroBoughtAt(randomSelection));
        } else {
            // выбираем любого героя
            do {
                // Any hero except the one from the previous round, whether owned or not.
                randomSelection = UnityEngine.Random.Range(1, heroCount);
            } while(randomSelection == idHero);
        }

        return randomSelection;
    }

    IEnumerator Begin() {
        lastinput = Time.time;

        yield return new WaitForSeconds(0.1f);

        StatData _statData = SimpleSingelton<StatisticDataFile>.Instance.Data;
        SaveData _saveData = SimpleSingelton<SaveDataFile>.Instance.Data;        

        if(_isHeroSurprise) {
            // A hero round costs a flat 100 coins and moves the launch sequence from the second
            // lottery step to the third prize step.
            _saveData.Coins -= 100;
            GameAnalytics.NewResourceEvent(
                GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink,
                "Coin",
                100f,
                "LotteryItem",
                "LotteryId"
                );

            if(_saveData.LaunchType == SaveData.TypeLaunch.SecondLottery) {
                _saveData.LaunchType = SaveData.TypeLaunch.ThirdPrize80;
            }

            idHero = GetRandomHero();

            // An owned hero counts as a loss and lengthens the bad-try streak that GetRandomHero
            // reads. An unowned hero resets the streak and is granted.
            if(_saveData.isHeroBoughtAt(idHero)) {
                heroDescTxt.text = string.Empty;
                
                _statData.LotteryBadTrySequence++;

                string nameHero = shop.GetItemInfo(idHero).IapID;
                // The IapID must contain "_telvalin"; the analytics name is the part before it.
                nameHero = nameHero.Substring(0, nameHero.IndexOf("_telvalin"));

                GameAnalytics.NewDesignEvent(
                    string.Format("{0}:{1}:{2}",
                    GameAnalyticsEvent.LotteryHero,
                    GameAnalyticsEvent.LotteryLoss,
                    nameHero));
            } else {
                _statData.LotteryBadTrySequence = 0;
                string nameHero = shop.GetItemInfo(idHero).IapID;
                nameHero = nameHero.Substring(0, nameHero.IndexOf("_telvalin"));
                GameAnalytics.NewDesignEvent(
                    string.Format("{0}:{1}:{2}",
                    GameAnalyticsEvent.LotteryHero,
                    GameAnalyticsEvent.LotteryWin,
                    nameHero)
                    );
                
                heroDescTxt.text = "gravity_hero_new".TranslateAndDecorate();
                _saveData.HeroBuyAt(idHero);
            }

            var dict = new Dictionary<string, string>();
            dict.Add("WinHeroInLottery", shop.GetItemInfo(idHero).IapID);        
            FlurryAnalytics.logEvent("WinHeroInLottery", dict);

            // Statistics are saved right away, while SaveData is saved after both branches.
            _statData.LotterySpinCount++;

            SimpleSingelton<StatisticDataFile>.Instance.Save();
            
            heroTxt.fontSize = 35;
            heroTxt.text = shop.GetItemInfo(idHero).Name.TranslateAndDecorate();
            heroesShop.ViewHeroLotteryAt(idHero, Hero.transform);
        } else {
            DateTime next = DateTime.Now;
            int earn;
            // Gift sequence: the first prize is 100 coins with the next gift in 2 minutes, the
            // third 80 coins and 15 minutes, the fourth 75 coins and 60 minutes, and the fifth 120
            // coins and 360 minutes, after which the sequence returns to the default. The
            // second-lottery step only advances through a hero round.
            switch(_saveData.LaunchType) {
                case SaveData.TypeLaunch.FirstPrize100:
                    next = next.AddMinutes(2);
                    earn = 100;
                    _saveData.LaunchType = SaveData.TypeLaunch.SecondLottery;
                    heroTxt.text = "next_gift_2".TranslateAndDecorate();
                    break;
                case SaveData.TypeLaunch.ThirdPrize80:
                    next = next.AddMinutes(15);
                    earn = 80;
                    _saveData.LaunchType = SaveData.TypeLaunch.FourthPrize75;
                    heroTxt.text = "next_gift_3".TranslateAndDecorate();
                    break;
                case SaveData.TypeLaunch.FourthPrize75:
                    next = next.AddMinutes(60);
                    earn = 75;
                    _saveData.LaunchType = SaveData.TypeLaunch.FivethPrizeBig;
                    heroTxt.text = "next_gift_4".TranslateAndDecorate();
                    break;
                case SaveData.TypeLaunch.FivethPrizeBig:
                    next = next.AddMinutes(360);
                    earn = 120;
                    _saveData.LaunchType = SaveData.TypeLaunch.Default;
                    heroTxt.text = "next_gift_1".TranslateAndDecorate();
                    break;
                default:
                    next = next.AddMinutes(360);

                    // The default gift is 50 to 119 coins rounded down to a multiple of 5, so 93
                    // becomes 90 and the result lies between 50 and 115.
                    earn = UnityEngine.Random.Range(50, 120);
                    earn -= earn % 5;
                    heroTxt.text = "next_gift_1".TranslateAndDecorate();
                    break;
            }

            // Stores when the next gift becomes due, replacing the value written by Init.
            PlayerPrefs.SetString("LAST_PICKED_BONUS_DATETIME", next.ToString());
            PlayerPrefs.Save();

            heroTxt.fontSize = 25;

            _saveData.Coins += earn;
            coinsTxt.text = TextDecorator.Decorate(earn.ToString(), false);

            GameAnalytics.NewResourceEvent(
                GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,                
                "Coin",
                earn,
                "LotteryItem",
                "LotteryId"
                );

            FlurryAnalytics.logEvent("TookGift", false);

            Hashtable userPrefs = new Hashtable();
            userPrefs["notification_type"] = "next_gift";
        }

        // Saves coins, owned heroes and launch type for both kinds of round.
        SimpleSingelton<SaveDataFile>.Instance.Save();

        pokemonCubes.Begin();
        samsaraForces.SetActive(true);
        wind1.Begin();
        wind2.Begin();

        // The first hint appears two seconds after play starts, and only after that does isBegin
        // let Update show it when idle.
        yield return new WaitForSeconds(2);

        helpCorotine = StartCoroutine(ViewHelp());

        isBegin = true;
    }

    public void Close() {
        isBegin = false;

        // Stops Begin and any hint coroutine, so no prize or hint step runs after closing.
        StopAllCoroutines();

        samsaraForces.SetActive(false);
        pokemonCubes.gameObject.SetActive(false);

        logicOpen.Close(gameObject);
    }

    public void PlayThisHero() {
        if(_isHeroSurprise) {
            Messenger.Broadcast<int>("HeroSelect", idHero);
        }
    }


    IEnumerator ViewHelp() {
        // Does nothing while the hint is visible or a cube is open; otherwise it shows the hint
        // for 1.9 seconds and then restarts the idle timer.
        if(help.activeSelf || logicOpen.isOpen) {
            yield break;
        }

        help.SetActive(true);

        yield return new WaitForSeconds(1.9f);

        lastinput = Time.time;
        help.SetActive(false);
    }

    void Update() {
        // A touch stops the stored hint coroutine, hides the hint and resets the idle timer, even
        // before Begin has finished.
        if(Input.touches.Length > 0) {
            if(helpCorotine != null) {
                StopCoroutine(helpCorotine);
            }
            if(help.activeSelf) {
                help.SetActive(false);
            }

            lastinput = Time.time;
            return;
        }

        if(!isBegin || logicOpen.isOpen) {
            return;
        }

        // Hints started here are not stored in helpCorotine, so a touch hides the hint while this
        // coroutine keeps running and resets the idle timer when it ends.
        if(Time.time - lastinput > TimeHelp && !help.activeSelf) {
            if(helpCorotine != null){
                StopCoroutine(helpCorotine);
            }
            StartCoroutine(ViewHelp());
        }
    }
    
}
