/*
 * Runs the best-result screen. On show it picks the new-score or top-score label, writes the best
 * distance, and builds a sprite from the current hero's share image; on close it destroys that
 * sprite and texture. FadeBack raises the background image's alpha from zero to the alpha it had
 * at Init over half a second. Share sends translated text, with the image bytes when they are
 * loaded. A completed share activity logs an analytics event and moves on to the retry screen, as
 * the OK button does.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using LeanCloud_subset;
using Localization;
using Shop;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class BestResultScreen : GameScreen
{
    private const float TimeFadeToBackground = 0.5f;

    public Image heroImage;
    public Text scoreBest;
    public HeroesCollection heroesCollection;
    public Shop.Shop shop;
    public GameObject textNewScore;
    public GameObject textTopScore;

    /// <summary>
    /// Set from outside before the screen shows. True shows the top-score label and false shows the
    /// new-score label.
    /// </summary>
    public static bool isTopScore;

    private Rect rectTex;
    private Vector2 pivot;
    private Texture2D texHero;
    private TextAsset bindata;
    /// <summary>
    /// Assigned in Init, so the static BeginFadeBack works only after Init has run.
    /// </summary>
    private static BestResultScreen instance;

    [SerializeField] private Image backImg;
    private Color backColor;
    /// <summary>
    /// The image alpha recorded at Init. The fade always ends at this value, not at full opacity.
    /// </summary>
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

        // The loop stops once t passes the limit, so the last frame can fall short of the end;
        // this sets the exact final alpha.
        backColor.a = alphaBackColor;
        backImg.color = backColor;
    }

    public override void Init()
    {
        base.Init();

        // The 1024 by 1024 rect covers the whole texture and the pivot is centred. Both are reused
        // to build the hero sprite on every show.
        rectTex = new Rect(new Vector2(0, 0), new Vector2(1024, 1024));
        pivot = new Vector2(0.5f, 0.5f);
        // Subscribed once in Init, so every completed share while the screen exists is handled by
        // OnActivityWasCompleted.
        CZShareMonoBehaviour.ActivityWasCompleted += OnActivityWasCompleted;

        instance = this;
        backColor = backImg.color;
        alphaBackColor = backImg.color.a;
    }

    private void OnActivityWasCompleted(string txt)
    {
        // The shop item of the current hero supplies the IAP id, which goes into the design event
        // along with the share result text.
        string saleSetIAPID = shop.GetItemInfo(heroesCollection.IndexHero).IapID;
        string civilianSetIAPID = saleSetIAPID.Substring(0, saleSetIAPID.IndexOf("_madaces"));
        GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", GameAnalyticsEvent.Share, txt, saleSetIAPID));
        OpenNextScreen();
    }

    public override void WhenShowScreen()
    {
        base.WhenShowScreen ();

        textNewScore.SetActive (!isTopScore);

        textTopScore.SetActive (isTopScore);

        scoreBest.text = TextDecorator.Decorate(SaveDataFile.Instance.Data.BestDistance.ToString(), false);

        // The share image is picked by hero index. bindata stays set while the screen is open so
        // that onShare can attach its bytes.
        bindata = Resources.Load<TextAsset>("ShareImages/" + heroesCollection.IndexHero);
        texHero = new Texture2D((int)rectTex.width, (int)rectTex.height, TextureFormat.PVRTC_RGB4, false);
        texHero.LoadImage(bindata.bytes);
        heroImage.sprite = Sprite.Create(texHero, rectTex, pivot);
    }

    public override void WhenCloseScreen()
    {
        base.WhenCloseScreen();

        // Once bindata is cleared, a later Share sends text only, unless onShareFromRetry loads
        // the image again first.
        bindata = null;
        Destroy(heroImage.sprite);
        heroImage.sprite = null;
        // The sprite and texture were made by this screen on show, so they are destroyed here to
        // free them; showing again builds new ones.
        Destroy(texHero);
        texHero = null;
    }

    public void onOk()
    {
        OpenNextScreen();
    }

    public void onShare()
    {
        Share();
    }

    private void OpenNextScreen()
    {
        Messenger.Broadcast("CloseAllScreen");
        Messenger.Broadcast("ShowScreen", ScreensUI.RetryScreen);
    }

    public void onShareFromRetry()
    {
        // Loads the image just for this one share and drops the reference afterwards, so the retry
        // path can share the picture while this screen is closed.
        bindata = Resources.Load<TextAsset>("ShareImages/" + heroesCollection.IndexHero);
        Share();
        bindata = null;
    }

    private void Share()
    {
        string txt = string.Format(StringExtension.Translate("share_text"), SaveDataFile.Instance.Data.BestDistance);
        
        // With image bytes the share carries the picture; without them it sends only the text and
        // the link.
        if (bindata != null)
            CZPlugins.CZShare.ShareWithBytes(txt, bindata.bytes, "https://play.google.com/store/apps/details?id=com.melvifen.madaces");
        else
            CZPlugins.CZShare.Share(txt, null, "https://play.google.com/store/apps/details?id=com.melvifen.madaces");
    }
}
