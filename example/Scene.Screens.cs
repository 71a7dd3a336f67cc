/*
 * Builds the audio objects and the screens UI, and wires the screen scripts to the children they
 * expect. BuildAudioPart makes one AudioSource per sound, each with a clip that carries only a
 * name. BuildScreensPart creates each screen under one UI root, fills the fields each screen
 * script reads, and registers the screens on ScreensUI. References to the hero input, level data,
 * shop and hero collection are read only inside closures kept in _screenLinks. LinkScreensPart
 * runs those closures, so it must come after the objects they read are built. The static helpers
 * at the end make the recurring shapes: texts, labels, backdrops, animators, press zones and offer
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AudioManager with a clip for each sound, and ScreensUI with every screen that RootLauncher and
/// the screens open, plus the empty life-cycle container the shop's UI goes under.
/// </summary>
public partial class Scene
{
    // References into the other parts, set by LinkScreensPart once every part exists.
    private readonly List<Action> _screenLinks = new List<Action>();

    /// <summary>
    /// Every source is a child of the Audio object. The music source gets no clip; the three loops
    /// go into the music player's own fields instead.
    /// </summary>
    private void BuildAudioPart()
    {
        var go = Go("Audio");
        Audio = Add<AudioManager>(go);
        Audio.Music = new AudioManager.MusicPlayer();
        Audio.Music.Source = SoundSource(go, "Music", null);
        Audio.Music.Source.volume = 0.7f;
        Set(Audio.Music, "_menuLoop", SoundClip("MenuLoop"));
        Set(Audio.Music, "_mainLoop", SoundClip("MainLoop"));
        Set(Audio.Music, "_dead", SoundClip("Dead"));

        Audio.Sounds = new AudioManager.SoundsPlayer();
        // GetFields returns public fields only. Each public field of type Sound gets its own
        // Sound, source and clip, all three named after the field. Members of any other type are
        // skipped here, and the hero sounds are made below.
        foreach (FieldInfo field in typeof(AudioManager.SoundsPlayer).GetFields())
        {
            if (field.FieldType == typeof(AudioManager.Sound))
            {
                var sound = new AudioManager.Sound();
                Set(sound, "_source", SoundSource(go, field.Name, SoundClip(field.Name)));
                field.SetValue(Audio.Sounds, sound);
            }
        }

        // There is one entry per hero, in HeroNames order, with clips named after the hero plus
        // Hit, Idle and IdleVar. All the entries share the single Hero source.
        var heroes = new List<AudioManager.HeroSoundsEntry>();
        foreach (string name in HeroNames)
        {
            heroes.Add(new AudioManager.HeroSoundsEntry { PrefabName = name, Hit = SoundClip(name + "Hit"), Idle = SoundClip(name + "Idle"), IdleVar = SoundClip(name + "IdleVar") });
        }
        Audio.Sounds.Hero = new AudioManager.HeroSounds();
        Set(Audio.Sounds.Hero, "_source", SoundSource(go, "Hero", null));
        Set(Audio.Sounds.Hero, "_heroes", heroes);
    }

    /// <summary>
    /// The loading screen and the screens whose Init searches their children (the searches skip
    /// inactive objects) start active; RootLauncher closes them at start.
    /// </summary>
    private void BuildScreensPart()
    {
        var ui = Ui("Screens", null, 1280f, 720f);
        // ScreensUI sits on the screens' root, and ShopLifeCycle gets a root of its own.
        // LinkShopPart later puts the shop's coin counter under it.
        Screens = Add<ScreensUI>(ui);
        Screens.ShopLifeCycle = Add<LifeCycleContainer>(Ui("ShopLifeCycle", null, 1280f, 720f));

        // The frame-rate readout sits on the screens' UI, whichever screen is open.
        ScreenLabel<FPS>("FPS", ui);

        // Each screen object is named with its ScreensUI constant. The last argument of NewScreen
        // is whether the screen starts active.
        var loading = NewScreen<LoadingScreen>(ui, ScreensUI.LoadingScreen, true);
        loading.tittleImg = Add<Image>(Ui("Tittle", loading.gameObject, 1363f, 768f));
        loading.loading = Add<LoadingEffect>(Ui("LoadingEffect", loading.gameObject, 64f, 64f)).gameObject;
        loading.version = ScreenText("Version", loading.gameObject);

        var hud = NewScreen<HudScreen>(ui, ScreensUI.HudScreen, false);
        var hudGo = hud.gameObject;
        ScreenLabel<CoinsCounter>("Coins", hudGo);
        ScreenLabel<DistanceCounter>("Distance", hudGo);
        var bullets = Add<BulletFullCounter>(Ui("BulletFullCounter", hudGo, 150f, 50f));
        // Both sprites are named placeholders with no texture behind them.
        bullets.HaveBullet = new Sprite { name = "HaveBullet" };
        bullets.EmptyBullet = new Sprite { name = "EmptyBullet" };
        // One icon per bullet: Balance.xml's MaxBullets is 3.
        for (int i = 0; i < 3; i++)
        {
            // Each icon is a child of the counter with an Image for its sprite and a BulletIcon,
            // named BulletIcon0 to BulletIcon2.
            var icon = Ui("BulletIcon" + i, bullets.gameObject, 50f, 50f);
            Add<Image>(icon);
            Add<BulletIcon>(icon);
        }
        var fireGo = Ui("FireIcon", hudGo, 100f, 100f);
        Add<Image>(fireGo);
        var fireIcon = Add<FireIcon>(fireGo);
        fireIcon.StepEasing = 0.05f;
        fireIcon.HelpWaitView = 2f;
        fireIcon.ReminderWaitTime = 1f;

        var helpGo = Ui("HelpContainer", hudGo, 1280f, 720f);
        var help = Add<HelpContainer>(helpGo);
        // All three help groups start inactive, one for each kind of help: swipe, tap and gamepad.
        help.Swipe = Add<SwipeHelpGroup>(Ui("SwipeHelpGroup", helpGo, 1280f, 720f, false));
        var tap = Add<TapHelpGroup>(Ui("TapHelpGroup", helpGo, 1280f, 720f, false));
        PressZone<PressUp>("PressUp", tap.gameObject);
        PressZone<PressDown>("PressDown", tap.gameObject);
        PressZone<PressFire>("PressFire", tap.gameObject);
        tap.btn = Ui("FireHelp", tap.gameObject, 200f, 200f, false);
        Add<Image>(tap.btn);
        help.Tap = tap;
        var pad = Add<GamepadHelpGroup>(Ui("GamepadHelpGroup", helpGo, 1280f, 720f, false));
        PressZone<PressGamepadUp>("PressGamepadUp", pad.gameObject);
        PressZone<PressGamepadDown>("PressGamepadDown", pad.gameObject);
        PressZone<PressGamepadUpIcon>("PressGamepadUpIcon", pad.gameObject);
        PressZone<PressGamepadDownIcon>("PressGamepadDownIcon", pad.gameObject);
        PressZone<PressPadFire>("PressPadFire", pad.gameObject);
        pad.btn = Add<AnimationPadFire>(Ui("AnimationPadFire", pad.gameObject, 200f, 200f, false));
        help.Gamepad = pad;
        // The smart press zones and the two guides sit straight on the HUD, outside the help
        // groups. The groups start inactive, and an inactive parent hides its children, but these
        // zones are not under them and so stay active.
        PressZone<PressSmartUp>("PressSmartUp", hudGo);
        PressZone<PressSmartDown>("PressSmartDown", hudGo);
        PressZone<GuideHor>("GuideHor", hudGo);
        PressZone<GuideVert>("GuideVert", hudGo);

        var select = NewScreen<SelectControllScreen>(ui, ScreensUI.SelectControlScreen, false);
        // There is one button per ControlType value, in the order Enum.GetValues gives, and each
        // is named after its value. Index i of _buttons and index i of _controls refer to the same
        // control, so both arrays must come from this one loop.
        var controls = (HeroInputDetector.ControlType[])Enum.GetValues(typeof(HeroInputDetector.ControlType));
        var controlBtns = new ControlBtn[controls.Length];
        for (int i = 0; i < controls.Length; i++)
        {
            var btn = Ui(controls[i].ToString(), select.gameObject, 200f, 200f);
            Add<Image>(Ui("Back", btn, 200f, 200f));
            Add<Image>(Ui("Icon", btn, 120f, 120f));
            controlBtns[i] = Add<ControlBtn>(btn);
        }
        Set(select, "_buttons", controlBtns);
        Set(select, "_controls", controls);

        // The settings screen has no class of its own: its one action is the controls button.
        var settings = NewScreen<MainMenuScreen>(ui, ScreensUI.SettingsScreen, false);

        var retry = NewScreen<RetryScreen>(ui, ScreensUI.RetryScreen, true);
        var retryGo = retry.gameObject;
        ScreenAnimator(retryGo, "RetryScreenIdle", "Open", "RetryScreenOpen", "OpenSpecial", "RetryScreenOpenSpecial", "Close", "RetryScreenClose");
        Set(retry, "backImg", ScreenBack(retryGo));
        // A single PlayBtn is shared: the retry screen and the centre offers are both given this
        // same instance. Root is read now, so it has to exist before this part is built.
        var play = Add<PlayBtn>(Ui("PlayBtn", retryGo, 300f, 150f));
        play.root = Root;
        // The buttons' "Init" states are where Close takes them, so they are not their starting
        // states: the retry screen's close waits for one of them.
        play.retryBtn = Ui("RetryBtn", play.gameObject, 300f, 150f, false);
        play.retryBtnAnimator = ScreenAnimator(play.retryBtn, "PlaybtnRetryHidden", "Close", "PlaybtnRetryInit", "Open", "PlaybtnRetryOpen");
        play.quickBtn = Ui("QuickBtn", play.gameObject, 300f, 150f, false);
        play.quickBtnAnimator = ScreenAnimator(play.quickBtn, "PlaybtnQuickStartHidden", "Close", "PlaybtnQuickStartInit", "Open", "PlaybtnQuickStartOpen");
        play.quickTxt = ScreenText("Count", play.quickBtn);
        Set(retry, "playBtn", play);
        // Each offer's caption is its own name. Driver.Show prints the text of every enabled Text
        // under a screen, so its output shows which offers are up.
        var center = Add<CenterPopBtn>(Ui("CenterPopBtn", retryGo, 400f, 200f));
        Set(center, "adMoneyCenterBtn", OfferBtn("AdMoneyBtn", center.gameObject));
        Set(center, "giftCenterBtn", OfferBtn("GiftBtn", center.gameObject));
        Set(center, "lotteryCenterButton", OfferBtn("LotteryBtn", center.gameObject));
        Set(center, "adQuickCenterBtn", OfferBtn("AdQuickBtn", center.gameObject));
        Set(center, "rateCenterBtn", OfferBtn("RateBtn", center.gameObject));
        Set(center, "playBtn", play);
        Set(retry, "centerPopBtn", center);
        // These three labels sit directly on the retry screen. CoinsCounter is the same script the
        // HUD uses, here on a second object.
        ScreenLabel<RecordText>("Distance", retryGo);
        ScreenLabel<BestText>("Best", retryGo);
        ScreenLabel<CoinsCounter>("Coins", retryGo);

        var best = NewScreen<BestResultScreen>(ui, ScreensUI.BestResultScreen, false);
        Set(best, "backImg", ScreenBack(best.gameObject));
        best.heroImage = Add<Image>(Ui("HeroImage", best.gameObject, 512f, 512f));
        best.scoreBest = ScreenText("Score", best.gameObject);
        // For the two captions, only their GameObjects are kept, with their fixed words. The score
        // text starts empty.
        best.textNewScore = ScreenText("NewScore", best.gameObject, "NEW SCORE").gameObject;
        best.textTopScore = ScreenText("TopScore", best.gameObject, "TOP SCORE").gameObject;

        var doubleCoins = NewScreen<DoubleCoinsScreen>(ui, ScreensUI.DoubleCoinsScreen, false);
        Set(doubleCoins, "backImg", ScreenBack(doubleCoins.gameObject));
        Set(doubleCoins, "textCoins", ScreenText("Coins", doubleCoins.gameObject));

        var graphics = NewScreen<GraphicsQualityScreen>(ui, ScreensUI.GraphicsQualityScreen, true);
        // Optimization is read now rather than in the deferred links, so it has to be set before
        // this part is built.
        Set(graphics, "optimization", Optimization);
        // There is one Toggle per quality level, named after the level. Its GraphicsBtn holds that
        // level as its option.
        foreach (Optimization.QualityGraphicsLevel level in Enum.GetValues(typeof(Optimization.QualityGraphicsLevel)))
        {
            var btn = Ui(level.ToString(), graphics.gameObject, 300f, 80f);
            Add<Toggle>(btn);
            ScreenText("Text", btn);
            Set(Add<GraphicsBtn>(btn), "option", level);
        }

        // The list holds these eight screens in this order. The shop's life-cycle root is a
        // LifeCycleContainer, not a GameScreen, so it is not in the list.
        Set(Screens, "Screens", new GameScreen[] { loading, hud, select, settings, retry, best, doubleCoins, graphics });

        // The closure keeps the local references made above. It reads InputDetector, Level, Shop
        // and Heroes only when LinkScreensPart calls it, so the world and shop may be built after
        // this part.
        _screenLinks.Add(() =>
        {
            fireIcon.Inputor = InputDetector;
            help.Input = InputDetector;
            help.baseDataLevel = Level;
            Set(select, "_input", InputDetector);
            Set(retry, "baseDataLevel", Level);
            Set(center, "heroesShop", Shop.ShopHeroes);
            best.heroesCollection = Heroes;
            best.shop = Shop.ShopModul;
        });
    }

    private void LinkScreensPart()
    {
        // Runs the links in the order they were added. Each call runs every link again, so a
        // second call just assigns the same references once more.
        foreach (Action link in _screenLinks)
        {
            link();
        }
    }

    private static AudioSource SoundSource(GameObject parent, string name, AudioClip clip)
    {
        // The source is a child of parent named after the sound. clip may be null, as it is for
        // the music and hero sources.
        var source = Add<AudioSource>(Go(name, parent));
        source.clip = clip;
        return source;
    }

    private static AudioClip SoundClip(string name)
    {
        // Only the name is set, so the clip holds no sample data.
        return new AudioClip { name = name };
    }

    private static T NewScreen<T>(GameObject parent, string name, bool active) where T : GameScreen
    {
        // Every screen is made full-size, 1280 by 720, under parent.
        return Add<T>(Ui(name, parent, 1280f, 720f, active));
    }

    private static Text ScreenText(string name, GameObject parent, string text = "")
    {
        // Texts are 300 by 60, and their text is empty unless one is given.
        var label = Add<Text>(Ui(name, parent, 300f, 60f));
        label.text = text;
        return label;
    }

    /// <summary>A text with the script that fills its TextField.</summary>
    private static T ScreenLabel<T>(string name, GameObject parent) where T : Component
    {
        // The Text and the script share one GameObject. TextField is then assigned by name, so T
        // is expected to have a member called TextField.
        var text = ScreenText(name, parent);
        var label = Add<T>(text.gameObject);
        Set(label, "TextField", text);
        return label;
    }

    /// <summary>The dimmed backdrop a screen fades in to its alpha.</summary>
    private static Image ScreenBack(GameObject screen)
    {
        var back = Add<Image>(Ui("Back", screen, 1280f, 720f));
        // Black at alpha 0.7, the level the screen fades in to.
        back.color = new Color(0f, 0f, 0f, 0.7f);
        return back;
    }

    /// <summary>An animator that starts in defaultState; then pairs of trigger and state it goes to.</summary>
    private static Animator ScreenAnimator(GameObject go, string defaultState, params string[] transitions)
    {
        var animator = Add<Animator>(go);
        animator.SetDefaultState(defaultState);
        // The transitions are read in pairs, trigger then target state. For example, Close,
        // PlaybtnRetryInit, Open, PlaybtnRetryOpen gives two transitions. An odd count makes
        // transitions[i + 1] run past the end and throw IndexOutOfRangeException.
        for (int i = 0; i < transitions.Length; i += 2)
        {
            animator.AddTransition(transitions[i], transitions[i + 1]);
        }
        return animator;
    }

    private static void PressZone<T>(string name, GameObject parent) where T : PressBtn
    {
        // Each zone is 200 by 200, with an Image and the given PressBtn script on the same object.
        var zone = Ui(name, parent, 200f, 200f);
        Add<Image>(zone);
        Add<T>(zone);
    }

    /// <summary>A centre offer of the retry screen: a caption and a "Back" plate that fade in.</summary>
    private static GameObject OfferBtn(string name, GameObject parent)
    {
        // The CanvasGroup sits on the button itself, while the Back plate and the caption are
        // children of it.
        var btn = Ui(name, parent, 400f, 200f);
        Add<CanvasGroup>(btn);
        Add<Image>(Ui("Back", btn, 400f, 200f));
        ScreenText("Text", btn, name);
        Add<CanvasGroupsInvisibleOnEnable>(btn);
        return btn;
    }
}
