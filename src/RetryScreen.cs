/*
 * Retry screen after a run. Opening picks its animation and its buttons from the saved launch
 * stage, moving past the tutorial stage once the tutorial is done. Closing starts the close
 * animations and waits until one of the screen or button animators reaches its closing state. It
 * then deactivates the screen and opens the shop, the lottery or the screen it should return to.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class RetryScreen : GameScreen
{
    const string OpenTriger = "Open";
    const string CloseTriger = "Close";
    const string OpenSpecialTriger = "OpenSpecial";
    /// <summary>
    /// Fade length in seconds.
    /// </summary>
    private const float TimeFadeToBackground = 0.5f;

    //----- Инспектор
    [SerializeField]
    private CenterPopBtn centerPopBtn;
    [SerializeField]
    private PlayBtn playBtn;
    [SerializeField]
    private BaseDataLevel baseDataLevel;
    //-----

    private SaveData saveData;
    private Animator animator;

    //FadeBackgroundFromGame
    private static RetryScreen instance;
    /// <summary>
    /// Short-name hashes that ClosingScreen compares with the animators' current states.
    /// </summary>
    private static int CloseStateHash = Animator.StringToHash("RetryScreenClose") ;
    private static int BtnRetryCloseStateHash = Animator.StringToHash("PlaybtnRetryInit");
    private static int BtnQuickCloseStateHash = Animator.StringToHash("PlaybtnQuickStartInit");
    [SerializeField]
    private Image backImg;
    private Color backColor;
    private float alphaBackColor;
    /// <summary>
    /// Goes through the instance set in Init, so it works only after this screen's Init has run.
    /// </summary>
    public static void BeginFadeBack()
    {
        instance.StartFadeBack();
    }
    public void StartFadeBack()
    {
        StartCoroutine(FadeBack());
    }
    IEnumerator FadeBack()
    {
        // Starts fully transparent and rises to the alpha set in the editor over
        // TimeFadeToBackground. The last assignment ensures the exact final value.
        backColor.a = 0;
        backImg.color = backColor;
        for (float i = 0; i <= TimeFadeToBackground; i+=Time.deltaTime)
        {
            // With linear easing, alpha is proportional to time: at 0.25 s of 0.5 s it is half the
            // editor alpha.
            backColor.a = alphaBackColor * Utils.Easing.EaseIn(i / TimeFadeToBackground, Utils.EasingType.Linear);
            backImg.color = backColor;

            yield return null;
        }
        backColor.a = alphaBackColor;
        backImg.color = backColor;
    }

    public override void Init()
    {
        base.Init();

        animator = GetComponent<Animator>();
        saveData = SimpleSingelton<SaveDataFile>.Instance.Data;
        instance = this;
        backColor = backImg.color;
        alphaBackColor = backImg.color.a;
    }

    public void OnSettings()
    {
        Close(false);
        Parent.ShowScreen(ScreensUI.SettingsScreen, this);
    }

    public override void WhenShowScreen()
    {
        // Time is restored to normal speed before showing the screen.
        Time.timeScale = 1;
        base.WhenShowScreen();
       
        // After the tutorial, the ZeroTutorial stage advances to FirstPrize100 and is saved, so
        // this same call opens the prize layout.
        if (baseDataLevel.isTutorialComplete)
        {
            if (saveData.LaunchType == SaveData.TypeLaunch.ZeroTutorial)
            {
                saveData.LaunchType = SaveData.TypeLaunch.FirstPrize100;
                SimpleSingelton<SaveDataFile>.Instance.Save();
            }
        }       

        // The prize and lottery stages play the special opening and show only that centre button,
        // with no play buttons. Every other stage opens normally with the play buttons and the
        // rotating centre choice.
        switch (saveData.LaunchType)
        {
            case SaveData.TypeLaunch.ZeroTutorial:
                animator.SetTrigger(OpenTriger);
                playBtn.StartView();
                break;

            case SaveData.TypeLaunch.FirstPrize100:
                animator.SetTrigger(OpenSpecialTriger);
                centerPopBtn.ViewPrize();
                break;

            case SaveData.TypeLaunch.SecondLottery:
                animator.SetTrigger(OpenSpecialTriger);
                centerPopBtn.ViewLottery();
                break;

            default:
                animator.SetTrigger(OpenTriger);
                playBtn.StartView();
                centerPopBtn.ViewNormal();
                break;
        }
    }

    public void onShowLeaderboard()
    {
        SocialServices.SocialServiceBinder.Instance.ShowDefaultLeaderboard();
    }

    public void onShowAchievments()
    {
        SocialServices.SocialServiceBinder.Instance.ShowDefaultAchievementsUI();
    }

    public void onSharePopUp()
    {

        Parent.CloseScreensAll();
        // The static flag is set before the best result screen is shown.
        BestResultScreen.isTopScore = true;
        Parent.ShowScreen(ScreensUI.BestResultScreen, null);
    }

    public void OpenHeroesShop()
    {
        // Same close sequence as Close, but it ends by opening the heroes shop.
        WhenCloseScreen();
        animator.SetTrigger(CloseTriger);
        StartCoroutine(ClosingScreen(false, true, false, false));
    }

    public void OpenLottery(bool isHero = true)
    {
        WhenCloseScreen();
        animator.SetTrigger(CloseTriger);
       
        StartCoroutine(ClosingScreen(false, false, true , isHero));
    }

    public override void Close(bool isReturn)
    {
        // Does nothing while the screen is inactive, since the closing coroutine could not start.
        if (gameObject.activeInHierarchy) {
            WhenCloseScreen();
            animator.SetTrigger(CloseTriger);
            StartCoroutine(ClosingScreen(isReturn, false, false, false));
        }
    }


    IEnumerator ClosingScreen(bool isReturn, bool isOpenShop, bool isOpenLottery, bool isHero)
    {
        // The wait ends as soon as any one of the three animators reaches its closing state, then
        // one more frame passes.
        while (animator.GetCurrentAnimatorStateInfo(0).shortNameHash != CloseStateHash
            && playBtn.retryBtnAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != BtnRetryCloseStateHash
            && playBtn.quickBtnAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != BtnQuickCloseStateHash)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        playBtn.WhenFinishedClosing();
        gameObject.SetActive(false);
        // Shop first, then lottery; otherwise it returns to the stored screen only when asked to
        // and one is set.
        if (isOpenShop) playBtn.root.OpenShop(true);
        else if (isOpenLottery) playBtn.root.OpenGravityLottery(isHero);
        else if (isReturn && _returnScreen != null) {
            _returnScreen.Show(null);
            // Cleared so the stored screen is reshown only once.
            _returnScreen = null;
        }
    }
}
