/*
 * Builds the hero shop and the gravity lottery and wires them to their UI, cameras, physics
 * objects and hero models. BuildShopPart sets up ShopManager, the HeroesShop views, and the Shop
 * module with its buy button, scroll grid and cell template. BuildLotteryPart hands the lottery
 * that same Shop module, so it has to run after the shop. LinkShopPart adds the shop's coin
 * counter under Screens.ShopLifeCycle, so it needs the screens built first. HeroViews is called
 * twice, giving the shop and the lottery separate sets of hero objects.
 */
using System.Collections.Generic;
using CircularGravityForce;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using ScrollGrid = Shop.ScrollGrid;
using ScrollGridCell = Shop.ScrollGridCell;
using ShopModule = Shop.Shop;

/// <summary>
/// The hero shop (ShopManager with its Shop UI, scroll grid and hero views) and the gravity
/// lottery.
/// </summary>
public partial class Scene
{
    private GameObject _shopUi;

    private void BuildShopPart()
    {
        var root = Go("Shop");
        Shop = Add<ShopManager>(root);
        Shop.ShopHeroes = Add<HeroesShop>(Go("Heroes", root));
        // The shop's hero views are children of the HeroesShop object, one per hero name.
        Shop.ShopHeroes.Heroes = HeroViews(Shop.ShopHeroes.gameObject);

        // Active from the start: ScrollGrid caches its parts in Awake, before Shop.Init builds the cells.
        _shopUi = Ui("ShopUI", root, 1280f, 720f);
        // The module and its GraphicRaycaster share the ShopUI object. Each field below is filled
        // by its field name.
        var shop = Shop.ShopModul = Add<ShopModule>(_shopUi);
        Set(shop, "_raycaster", Add<GraphicRaycaster>(_shopUi));
        Set(shop, "_title", Label("Title", _shopUi));
        Set(shop, "_counter", Label("Counter", _shopUi));
        var buy = Ui("BuyBtn", _shopUi, 300f, 100f);
        Set(shop, "_iapButton", Add<Button>(buy));
        Set(shop, "_iapButtonText", Label("Text", buy));
        // The loading marker starts inactive. Text, Loading and Error are all children of the buy
        // button.
        Set(shop, "_iapButtonLoading", Ui("Loading", buy, 100f, 100f, false));
        Set(shop, "_iapButtonErrorConnection", Add<Image>(Ui("Error", buy)));
        Set(shop, "_backButton", Add<Button>(Ui("Back", _shopUi)));
        Set(shop, "_particles", Particles("Particles", _shopUi, false));
        var items = new List<ShopModule.ItemInfo>();
        // Item i takes index i and the i-th hero name, so the items line up with the hero views
        // HeroViews makes in the same order.
        for (int i = 0; i < HeroNames.Length; i++)
        {
            // Analytics cut the id before "_telvalin" (lottery) and before "_madaces" (shop).
            items.Add(new ShopModule.ItemInfo(i, HeroNames[i], HeroNames[i].ToLower() + "_telvalin_madaces"));
        }
        Set(shop, "_itemsInfo", items);

        // Cell is the grid's content template. The grid is handed its RectTransform, which is
        // added directly on the object.
        var cell = Prefab("Cell");
        cell.AddComponent<RectTransform>();
        var cellView = Add<ScrollGridCell>(cell);
        var highlight = Add<Animator>(cell);
        // The highlight animator starts in Idle and has no transitions added.
        highlight.SetDefaultState("Idle");
        Set(cellView, "_heroContainer", Go("HeroContainer", cell));
        Set(cellView, "_heroContainerNormalScale", Vector3.one);
        Set(cellView, "_highlightAnimationController", highlight);

        // The grid is 1280 by 400 under the shop UI, with ScrollRect added before ScrollGrid on
        // the same object.
        var grid = Ui("Grid", _shopUi, 1280f, 400f);
        Add<ScrollRect>(grid);
        var scrollGrid = Add<ScrollGrid>(grid);
        // The grid gets a camera of its own under ShopUI and shows three elements at a time.
        Set(scrollGrid, "CameraMain", Add<Camera>(Go("Camera", _shopUi)));
        Set(scrollGrid, "_elementsOnScreen", 3);
        Set(scrollGrid, "_contentElementTransform", cell.GetComponent<RectTransform>());
        Set(shop, "_scrollGrid", scrollGrid);
    }

    private void BuildLotteryPart()
    {
        // Far below the world, so that its colliders never meet the world's before Init hides it.
        var root = Go("Lottery");
        root.transform.position = new Vector3(0f, -1000f, 0f);
        var lottery = Lottery = Add<GravityLottery>(root);
        var camera = Go("Camera", root);
        // This camera is tagged MainCamera, and so is the world's camera, so the scene has two
        // cameras with that tag.
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        // The lottery uses the shop module built in BuildShopPart. Its heroes are a second set,
        // separate from the shop's.
        lottery.shop = Shop.ShopModul;
        lottery.heroesShop = Add<HeroesShop>(Go("Heroes", root));
        lottery.heroesShop.Heroes = HeroViews(lottery.heroesShop.gameObject);
        lottery.matCube = new Material();
        // Both textures are 64 by 64 RGB24 without mipmaps, and nothing is drawn into them here.
        lottery.textureSurprise = new Texture2D(64, 64, TextureFormat.RGB24, false);
        lottery.textureGift = new Texture2D(64, 64, TextureFormat.RGB24, false);

        var ui = Ui("UI", root, 1280f, 720f);
        lottery.backBtn = Add<Button>(Ui("Back", ui)).gameObject;
        lottery.playBtn = Add<Button>(Ui("Play", ui)).gameObject;
        lottery.okBtn = Add<Button>(Ui("Ok", ui)).gameObject;
        lottery.help = Ui("Help", ui);
        lottery.heroName = Label("HeroName", ui).gameObject;
        lottery.coinsName = Label("Coins", ui).gameObject;
        lottery.heroDescTxt = Label("HeroDesc", ui);

        // The two winds go under Forces, and the portal logic later receives that object as
        // samsara.
        var forces = lottery.samsaraForces = Go("Forces", root);
        lottery.wind1 = Wind("Wind1", forces);
        lottery.wind2 = Wind("Wind2", forces);

        // Seen from the camera (60° view, 10 units ahead) the core is at the screen's centre, and
        // the cubes at (328, 360), (952, 360) and (640, 183) pixels.
        var cubes = Go("Cubes", root);
        lottery.pokemonCubes = Add<PokemonCubes>(cubes);
        // The three places are 10 units ahead: left, right and below centre. Each cube's Rigidbody
        // is kinematic, so gravity leaves it in place while it still takes part in contacts. All
        // three render with matCube through sharedMaterial, so changing that one material changes
        // every cube.
        var places = new[] { new Vector3(-5f, 0f, 10f), new Vector3(5f, 0f, 10f), new Vector3(0f, -3.5f, 10f) };
        for (int i = 0; i < places.Length; i++)
        {
            var cube = Go("Cube" + i, cubes);
            cube.transform.localPosition = places[i];
            Add<PokemonCub>(cube);
            Add<Rigidbody>(cube).isKinematic = true;
            Add<BoxCollider>(cube);
            Add<MeshRenderer>(cube).sharedMaterial = lottery.matCube;
        }

        var core = Go("Core", root);
        core.transform.localPosition = new Vector3(0f, 0f, 10f);
        var view = lottery.coreView = Add<GravityCoreView>(core);
        view.pokemonCubes = lottery.pokemonCubes;
        view.Glow = Go("Glow", core);
        view.Glow.transform.localScale = new Vector3(2f, 2f, 2f);
        Add<MeshRenderer>(view.Glow).sharedMaterial = new Material();
        view.Glow1 = Go("Glow1", core);
        view.Spiral = Go("Spiral", core);
        view.PartsShell = Particles("PartsShell", core, true).gameObject;
        view.AmbientParts = Particles("AmbientParts", core, true).gameObject;
        view.AmbientPartsBurst = Particles("AmbientPartsBurst", core, true).gameObject;
        view.TimeExplosion = 1f;
        view.TimeHide = 0.5f;
        view.GlowColor = new Color(0.4f, 0.6f, 1f);
        view.GlowColorEnter = new Color(0.7f, 0.9f, 1f);
        view.ExplosionColor = Color.white;
        view.GlowGiftColor = new Color(1f, 0.8f, 0.3f);
        view.GlowGiftColorEnter = new Color(1f, 0.95f, 0.6f);
        view.BackFirstColor = new Color(0.1f, 0.1f, 0.2f);
        view.BackAfterColor = new Color(0.3f, 0.3f, 0.5f);
        view.BackMaterial = new Material();
        Add<MeshRenderer>(Go("Background", root)).sharedMaterial = view.BackMaterial;
        // The view gets the same button and text objects as the lottery, not copies of them.
        view.playBtn = lottery.playBtn;
        view.backBtn = lottery.backBtn;
        view.okBtn = lottery.okBtn;
        view.heroName = lottery.heroName;
        view.heroDesc = lottery.heroDescTxt.gameObject;
        view.coinsName = lottery.coinsName;

        var portal = Go("Portal", core);
        var open = lottery.logicOpen = Add<PokemonOpen>(portal);
        // The portal's trigger is a sphere of radius 1.5 centred on the portal.
        var trigger = Add<SphereCollider>(portal);
        trigger.isTrigger = true;
        trigger.radius = 1.5f;
        open.jointDrag = Add<DragRigidbody>(portal);
        open.sunPortal = Add<Light>(Go("Sun", portal));
        open.SunColorFirst = new Color(0.6f, 0.7f, 1f);
        open.SunColorEnter = Color.white;
        open.SunGiftColorFirst = new Color(1f, 0.8f, 0.5f);
        open.SunGiftColorEnter = Color.yellow;
        open.gravityCoreView = view;
        open.samsara = forces;
        // Both surprises sit under the core. The lottery's Hero object is a child of the hero
        // surprise, so it follows that object's active state.
        open.surpriseHero = Surprise("SurpriseHero", core);
        open.surpriseCoins = Surprise("SurpriseCoins", core);
        lottery.Hero = Go("Hero", open.surpriseHero);
        open.explosion = Add<CircularGravity>(Go("Explosion", portal));
        open.partsExplosion = Particles("PartsExplosion", portal, false);
        open.help = lottery.help;
        open.finishPosition = Go("Finish", portal).transform;
        // The finish point is 3 units along the portal's local z axis.
        open.finishPosition.localPosition = new Vector3(0f, 0f, 3f);
        open.moveSpeed = 6f;
        open.rotateSpeed = 0.05f;
    }

    private void LinkShopPart()
    {
        // The Coins object carries both the Text and the CoinsCounter, whose TextField is that
        // Text. Screens must already exist when this link runs.
        var coins = Ui("Coins", Screens.ShopLifeCycle.gameObject);
        Add<CoinsCounter>(coins).TextField = Add<Text>(coins);
    }

    /// <summary>The heroes as the shop and the lottery show them: a shaded model with an animator.</summary>
    private static GameObject[] HeroViews(GameObject parent)
    {
        // Each hero gets a root named after it with HeroViewShop, and a Model child with its own
        // new material and an animator starting in Idle. Each call makes a fresh set.
        var heroes = new GameObject[HeroNames.Length];
        for (int i = 0; i < heroes.Length; i++)
        {
            heroes[i] = Go(HeroNames[i], parent);
            Add<HeroViewShop>(heroes[i]);
            var model = Go("Model", heroes[i]);
            Add<SkinnedMeshRenderer>(model).sharedMaterial = new Material();
            Add<Animator>(model).SetDefaultState("Idle");
        }
        return heroes;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Add<Text>(Ui(name, parent, 400f, 80f));
    }

    private static ParticleSystem Particles(string name, GameObject parent, bool loop)
    {
        var particles = Add<ParticleSystem>(Go(name, parent));
        // The loop argument only sets playOnAwake: true starts the system when it wakes, and false
        // leaves it stopped. Every system made here lasts 1 second.
        particles.playOnAwake = loop;
        particles.duration = 1f;
        return particles;
    }

    private static WindStart Wind(string name, GameObject parent)
    {
        // Each wind blows for a TimeBlow of 2, with a CircularGravity on its Gravity child.
        var wind = Add<WindStart>(Go(name, parent));
        wind.TimeBlow = 2f;
        Add<CircularGravity>(Go("Gravity", wind.gameObject));
        return wind;
    }

    /// <summary>What the cube opens into: shown with the "Open" trigger and hidden with "Close".</summary>
    private static GameObject Surprise(string name, GameObject parent)
    {
        var surprise = Go(name, parent);
        var animator = Add<Animator>(surprise);
        animator.SetDefaultState("Closed");
        animator.AddTransition("Open", "Opened");
        animator.AddTransition("Close", "Closed");
        return surprise;
    }
}
