/*
 * Builds the 3D play world: the colour schemes, the level data read from the Segments resources,
 * the unit pools and spawner, the hero with its body, mover, input and shield, the segment maker
 * and the following camera. All of these are then handed to World3D. LinkWorldPart adds the
 * references that depend on Internet and Optimization, so it runs after those exist.
 * BuildSegmentEditor is a separate entry point: it reads one segment file and lays it out as
 * editor objects. The static helpers at the end build the prefabs given to the pools.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using SegmentType = SegmentInfo.DifficultySegmentType;

/// <summary>
/// The 3D world: level data, pools and spawner, segment maker, hero and camera, colours; and the
/// segment-editing scene.
/// </summary>
public partial class Scene
{
    private void BuildWorldPart()
    {
        // Everything sits in one frame at the origin: the scripts mix local and world positions.
        var world = Go("World3D");
        World = Add<World3D>(world);

        var color = Add<ColorWorld>(Go("ColorWorld", world));
        color.cubMaterial = new Material();
        color.spikeMaterialNormal = new Material();
        color.spikeMaterialGlow = new Material();
        color.backgroundMaterial = new Material();
        color.particlesBackMaterial = new Material();
        color.TransitionCountTicks = 20;
        color.ColorsScheme = new[]
        {
            Scheme(new Color(0.9f, 0.9f, 0.9f), Color.red, new Color(0.2f, 0.3f, 0.5f)),
            Scheme(Color.yellow, Color.black, new Color(0.5f, 0.2f, 0.3f))
        };

        Level = Add<BaseDataLevel>(Go("BaseDataLevel", world));
        Level.bdSegments = Add<BaseDataSegments>(Go("BaseDataSegments", Level.gameObject));
        var segments = new List<TextAsset>();
        // Each file in Resources/Segments becomes one TextAsset, loaded by its name without the
        // extension. Sorting the paths gives SegmentsXML a fixed order, whatever order the
        // directory lists them in. Directory.GetFiles throws if the folder does not exist.
        var files = Directory.GetFiles(Path.Combine(EngineHost.ResourcesPath, "Segments"));
        Array.Sort(files);
        foreach (var file in files)
        {
            segments.Add(Resource("Segments/" + Path.GetFileNameWithoutExtension(file)));
        }
        Level.bdSegments.SegmentsXML = segments.ToArray();
        Level.bdCards = Add<BaseDataCards>(Go("BaseDataCards", Level.gameObject));
        Level.bdCards.AllCards = Go("AllCards", Level.bdCards.gameObject);
        // RoundSetup sits on AllCards, and only the midcore round has stages.
        var rounds = Add<RoundSetup>(Level.bdCards.AllCards);
        rounds.CasualRound = new StageElementOfRoundInfo[0];
        rounds.HardcoreRound = new StageElementOfRoundInfo[0];
        // Each stage is Round(velocity, cards, roads...). For example, Round(10f, 3, 3, 4) gives
        // velocity 10, 3 cards and roads {3, 4}.
        rounds.MidcoreRound = new[] { Round(8f, 2, 3), Round(9f, 2, 4), Round(10f, 3, 3, 4) };
        // Card puts each card under Level.bdCards.AllCards, so these calls must come after that
        // object is made.
        Card(0, SegmentType.Easy, SegmentType.Easy);
        Card(1, SegmentType.Easy, SegmentType.Medium);
        Card(2, SegmentType.Medium, SegmentType.Hard);

        var pools = Go("Pools", world);
        var spawner = Add<Spawner>(Go("Spawner", world));
        // Each pool is a child of Pools holding its prefab and its size, for example 24 cubes and
        // 24 coins.
        Set(spawner, "_cubPool", Pool(pools, "Cubes", 24, CubePrefab(color)));
        Set(spawner, "_coinsPool", Pool(pools, "Coins", 24, Unit<Coin3D>("Coin3D", TagsAndLayers.Coin3DTag).gameObject));
        Set(spawner, "_bulletsPool", Pool(pools, "Bullets", 6, Unit<Bullet3D>("Bullet3D", TagsAndLayers.Bullet3DTag).gameObject));
        Set(spawner, "_shieldsPool", Pool(pools, "Shields", 6, Unit<Shield3D>("Shield3D", TagsAndLayers.Shield3DTag).gameObject));
        // The fireball is built like the other units, but its trigger is on from the start and it
        // gets a kinematic Rigidbody. In Unity, a trigger reports contacts only when one of the
        // two colliders has a Rigidbody.
        var fireball = Unit<Projectile3D>("Projectile3D", "Untagged");
        fireball.OffsetPosition = new Vector3(0.5f, 0f, 0f);
        fireball.GetComponent<Collider>().enabled = true;
        Add<Rigidbody>(fireball.gameObject).isKinematic = true;
        Set(spawner, "_projectilesPool", Pool(pools, "Projectiles", 6, fireball.gameObject));
        Set(spawner, "_disapearCoin3DPool", Pool(pools, "DisapearCoins", 8, ParticlesPrefab("DisapearCoin3D")));
        Set(spawner, "_disapearShield3DPool", Pool(pools, "DisapearShields", 3, ParticlesPrefab("DisapearShield3D")));
        Set(spawner, "_disapearBullet3DPool", Pool(pools, "DisapearBullets", 3, ParticlesPrefab("DisapearBullet3D")));
        Set(spawner, "_fireBallExplosionPool", Pool(pools, "FireBallExplosions", 4, ParticlesPrefab("FireBallExplosion")));
        Set(spawner, "_miniShieldCubesPool", Pool(pools, "MiniShieldCubes", 6, MiniCubesPrefab("MiniShieldCubes", 8)));
        Set(spawner, "_miniSpikesPool", Pool(pools, "MiniSpikes", 6, MiniCubesPrefab("MiniSpikes", 4)));
        Set(spawner, "_spikes3D", Pool(pools, "Spikes3D", 6, SpikesPrefab()));
        var miniCubes = Add<MultyPool>(Go("MiniCubes", pools));
        // MultyPool takes two prefabs and a single size of 8.
        Set(miniCubes, "_prefabs", new[] { MiniCubesPrefab("MiniCubesA", 8), MiniCubesPrefab("MiniCubesB", 6) });
        Set(miniCubes, "_size", 8);
        Set(spawner, "_miniCubesPool", miniCubes);
        // Not under the spawner: its Dispose expects only pooled units there.
        var flash = Go("LightExplosion", world);
        var light = Add<LightExplosion>(flash);
        Set(light, "_light", Add<Light>(flash));
        Set(spawner, "_lightExplosion", light);

        var heroGo = Go("Hero", world);
        Hero = Add<Hero>(heroGo);
        Heroes = Add<HeroesCollection>(Go("HeroesCollection", heroGo));
        var heroPrefabs = new GameObject[HeroNames.Length];
        var fracturedGo = Go("HeroesCollectionFractured", heroGo);
        var fractured = new HeroFractured[HeroNames.Length];
        for (int i = 0; i < HeroNames.Length; i++)
        {
            heroPrefabs[i] = HeroPrefab(HeroNames[i]);
            fractured[i] = Add<HeroFractured>(Go(HeroNames[i] + "Fractured", fracturedGo));
            // Each hero gets four pieces stacked along y at j * 0.25 - 0.375, that is -0.375,
            // -0.125, 0.125 and 0.375, centred on its root. Each piece gets a non-kinematic
            // Rigidbody.
            for (int j = 0; j < 4; j++)
            {
                var piece = Go("Piece" + j, fractured[i].gameObject);
                piece.transform.localPosition = new Vector3(0f, j * 0.25f - 0.375f, 0f);
                Add<Rigidbody>(piece);
            }
        }
        // PrefabHeroes and HeroesFractured are both filled in HeroNames order, so index i is the
        // same hero in each.
        Set(Heroes, "PrefabHeroes", heroPrefabs);
        var heroesFractured = Add<HeroesCollectionFractured>(fracturedGo);
        Set(heroesFractured, "HeroesFractured", fractured);
        color.heroes = Heroes;

        var bodyGo = Go("HeroBody", heroGo);
        var body = Add<HeroBody>(bodyGo);
        // The kinematic Rigidbody lets the body's trigger report contacts while physics does not
        // move the body.
        Add<Rigidbody>(bodyGo).isKinematic = true;
        // Smaller than a lane, so units on the next road are not touched.
        var bodyCollider = Add<BoxCollider>(bodyGo);
        bodyCollider.isTrigger = true;
        bodyCollider.size = new Vector3(0.6f, 0.6f, 0.6f);
        // The hero camera, the trail and the shield view start inactive; the shield view is scaled
        // to 1.6.
        body.cameraHero = Go("CameraHero", bodyGo, false);
        body.trail = Go("Trail", bodyGo, false);
        body.wind = Add<ParticleSystem>(Go("Wind", bodyGo));
        var shieldView = Go("ShieldView", bodyGo, false);
        shieldView.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);

        var mover = Add<HeroMover>(Go("HeroMover", heroGo));
        InputDetector = Add<HeroInputDetector>(Go("HeroInputDetector", heroGo));
        // The mover and the hero share this one input detector, the same one the screens' links
        // read.
        Set(mover, "_inputDetector", InputDetector);

        var shieldGo = Go("HeroShield", heroGo);
        var shield = Add<HeroShield>(shieldGo);
        var shieldAnimator = Add<Animator>(shieldGo);
        shieldAnimator.SetDefaultState("Idle");
        // The shield animator's only transition is Explosion, which leads to a state of the same
        // name.
        shieldAnimator.AddTransition("Explosion", "Explosion");
        Add<Rigidbody>(shieldGo).isKinematic = true;
        var shieldCollider = Add<SphereCollider>(shieldGo);
        shieldCollider.isTrigger = true;
        // A radius-2 trigger, reaching further than the body's 0.6 box.
        shieldCollider.radius = 2f;
        shield.ColliderShield = shieldCollider;
        shield.ShieldView = shieldView;
        shield.ShieldExplosioneView = Go("ShieldExplosion", shieldGo);

        Set(Hero, "_heroesCollection", Heroes);
        Set(Hero, "_heroesFractured", heroesFractured);
        Set(Hero, "_spawner", spawner);
        Set(Hero, "_heroBody", body);
        Set(Hero, "_heroMoveBehaviour", mover);
        Set(Hero, "_heroInputDetector", InputDetector);
        Set(Hero, "_heroShield", shield);
        // The three death particle systems are children of the body, not of the hero root.
        Set(Hero, "_particlesDie1", Add<ParticleSystem>(Go("ParticlesDie1", bodyGo)));
        Set(Hero, "_particlesDie2", Add<ParticleSystem>(Go("ParticlesDie2", bodyGo)));
        Set(Hero, "_particlesDie3", Add<ParticleSystem>(Go("ParticlesDie3", bodyGo)));

        var makerGo = Go("SegmentMaker", world);
        var maker = Add<SegmentMaker>(makerGo);
        // SegmentMaker and LevelGenerator share one object, and the generator reads the level
        // data.
        var generator = Add<LevelGenerator>(makerGo);
        Set(generator, "_baseDataLevel", Level);
        Set(maker, "_levelGenerator", generator);
        Set(maker, "_heroBodyTransform", bodyGo.transform);
        Set(maker, "_heroBody", body);
        Set(maker, "_spawner", spawner);

        var cameraGo = Go("MainCamera", world);
        cameraGo.tag = "MainCamera";
        // The camera starts at (5.5, 1.5, -7) with a 60 degree view. FollowerCamera gets the
        // body's transform, and the mover gets this camera.
        cameraGo.transform.localPosition = new Vector3(5.5f, 1.5f, -7f);
        var camera = Add<Camera>(cameraGo);
        camera.fieldOfView = 60f;
        FollowerCamera = Add<FollowerCamera>(cameraGo);
        Set(FollowerCamera, "_heroBodyTransform", bodyGo.transform);
        Set(mover, "_cameraMain", camera);
        Add<ParticleSystem>(Go("BackParticles", cameraGo));
        // The camera's image effect: a horizontal blur pass at half the screen's size.
        Add<Colorful.GaussianBlurHorizontal>(cameraGo).Downscaling = 2f;

        Set(World, "_baseDataLevel", Level);
        // Pools is added to the pools object only once every pool exists under it.
        Set(World, "_pools", Add<Pools>(pools));
        Set(World, "_spawner", spawner);
        Set(World, "_segmentMaker", maker);
        Set(World, "_hero", Hero);
        Set(World, "_followerCamera", FollowerCamera);
        Set(World, "_color", color);
    }

    private void LinkWorldPart()
    {
        // HeroBody is looked up under Hero, and Internet is read here, so it must be set before
        // this link runs.
        Set(Hero.GetComponentInChildren<HeroBody>(), "_checkInternet", Internet);
        // Transform.Find looks for BackParticles by name among the camera's direct children.
        // Renaming that child makes Find return null and .gameObject throw.
        Optimization.particles = FollowerCamera.transform.Find("BackParticles").gameObject;
    }

    /// <summary>
    /// The segment-editing scene: the segment of the file laid out as the editor holds it. Its
    /// Start opens the World scene, which then plays only this segment.
    /// </summary>
    public static Scene BuildSegmentEditor(string segmentFile)
    {
        // File.ReadAllText throws if the file does not exist. The data is parsed before any object
        // of the scene is made.
        var data = MainSerializator.Deserialize<SegmentData>(File.ReadAllText(segmentFile));
        EngineHost.BuildScene(() =>
        {
            // The segment root is named after the segment and takes its mode, difficulty, length
            // and road count. Start and Finish are its children, with nothing added to them.
            var segmentGo = Go(data.Segment.Name);
            var segment = Add<SegmentElement>(segmentGo);
            segment.Mode = data.Segment.Mode;
            segment.Difficulty = data.Segment.Difficulty;
            segment.Length = data.Segment.Length;
            segment.CountRoads = data.Segment.CountRoads;
            Go("Start", segmentGo);
            Go("Finish", segmentGo);
            foreach (var unit in data.Units)
            {
                GameObject go;
                // A Cub unit becomes a CubeElement with its four spike flags and a Cube3D view.
                // Every other unit type becomes a bonus.
                if (unit.UnitType == UnitSegmentInfo.UnitSegmentType.Cub)
                {
                    go = Go("Cube", segmentGo);
                    var cube = Add<CubeElement>(go);
                    cube.Up = unit.IsUp;
                    cube.Down = unit.IsDown;
                    cube.Left = unit.IsLeft;
                    cube.Right = unit.IsRight;
                    var view = Add<Cube3D>(Go("Cube3D", go));
                    view.SpikesUp = Go("SpikesUp", view.gameObject);
                    view.SpikesDown = Go("SpikesDown", view.gameObject);
                    view.SpikesLeft = Go("SpikesLeft", view.gameObject);
                    view.SpikesRight = Go("SpikesRight", view.gameObject);
                }
                else
                {
                    go = Go("Bonus", segmentGo);
                    var bonus = Add<BonusElement>(go);
                    // The bonus kinds have the unit kinds' names.
                    bonus.TypeBonus = (BonusElement.BonusSegmentType)Enum.Parse(typeof(BonusElement.BonusSegmentType), unit.UnitType.ToString());
                    Go("Coin3D", go);
                    Go("Shield3D", go);
                    Go("Bullet3D", go);
                }
                // The position is set after the children are added, and it is local to the segment
                // root.
                go.transform.localPosition = unit.Position;
            }
        });
        return new Scene();
    }

    private static ColorWorldInfo Scheme(Color cub, Color spike, Color background)
    {
        // ParticlesBack repeats the background colour, and no hero id is ignored.
        var scheme = new ColorWorldInfo();
        scheme.Cub = cub;
        scheme.Spike = spike;
        scheme.Background = background;
        scheme.ParticlesBack = background;
        scheme.IgnoreHeroesID = new int[0];
        return scheme;
    }

    private static StageElementOfRoundInfo Round(float velocity, int countCards, params int[] roads)
    {
        var round = new StageElementOfRoundInfo();
        round.Velocity = velocity;
        round.CountCards = countCards;
        round.SelectedRoads = new List<int>(roads);
        return round;
    }

    private void Card(int element, params SegmentType[] segments)
    {
        // Card reads Level, so it is an instance method. Every card is Midcore, and its Element is
        // its number.
        var card = Add<CardElement>(Go("Card" + element, Level.bdCards.AllCards));
        card.Difficulty = CardInfo.DifficultyCardType.Midcore;
        card.Element = element;
        card.Relax = 0.3f;
        card.Coins = 0.8f;
        card.Fireball = 0.5f;
        card.Shield = 0.3f;
        card.FireballWait = 5f;
        card.ShieldWait = 10f;
        card.Segments = segments;
    }

    private static Pool Pool(GameObject pools, string name, int size, GameObject prefab)
    {
        var pool = Add<Pool>(Go(name, pools));
        Set(pool, "_prefab", prefab);
        Set(pool, "_size", size);
        return pool;
    }

    /// <summary>
    /// A pooled unit: its script and tagged trigger on the root, and a View child whose renderer
    /// sends it back to its pool once out of sight. The trigger starts off (Restarting turns it on),
    /// so that new units piled at the pool's origin do not meet.
    /// </summary>
    private static T Unit<T>(string name, string tag, Material material = null) where T : BasePoolUnit3D
    {
        var go = Prefab(name);
        go.tag = tag;
        var collider = Add<BoxCollider>(go);
        collider.isTrigger = true;
        collider.enabled = false;
        var unit = Add<T>(go);
        // Only SegmentedUnit3D scripts are given the collider.
        if (unit is SegmentedUnit3D)
        {
            Set(unit, "_collider", collider);
        }
        var view = Go("View", go);
        // With no material given, each unit gets a new one of its own; cubes pass in the shared
        // cub material.
        Add<MeshRenderer>(view).sharedMaterial = material ?? new Material();
        Add<ReturnToPool>(view);
        return unit;
    }

    private static GameObject CubePrefab(ColorWorld color)
    {
        var cube = Unit<Cube3D>("Cube3D", TagsAndLayers.Cube3DTag, color.cubMaterial);
        // Each of the four spike sides is a child half a unit out along its direction, and all of
        // them use spikeMaterialNormal.
        cube.SpikesUp = Spikes(cube, "SpikesUp", Vector3.up, color);
        cube.SpikesDown = Spikes(cube, "SpikesDown", Vector3.down, color);
        cube.SpikesLeft = Spikes(cube, "SpikesLeft", Vector3.left, color);
        cube.SpikesRight = Spikes(cube, "SpikesRight", Vector3.right, color);
        return cube.gameObject;
    }

    private static GameObject Spikes(Cube3D cube, string name, Vector3 side, ColorWorld color)
    {
        var spikes = Go(name, cube.gameObject);
        // For Vector3.up this gives (0, 0.5, 0).
        spikes.transform.localPosition = side * 0.5f;
        Add<MeshRenderer>(Go("Spike", spikes)).sharedMaterial = color.spikeMaterialNormal;
        return spikes;
    }

    private static GameObject ParticlesPrefab(string name)
    {
        var go = Prefab(name);
        var particles = Add<ParticleSystem>(go);
        // The system does not play on awake, and ParticleLife sits beside it on the same object.
        particles.playOnAwake = false;
        particles.duration = 1f;
        Add<ParticleLife>(go);
        return go;
    }

    /// <summary>Debris: a cluster of small cubes that fly apart, in a 2-wide grid.</summary>
    private static GameObject MiniCubesPrefab(string name, int count)
    {
        var go = Prefab(name);
        Add<DestroyedCubes3D>(go);
        for (int i = 0; i < count; i++)
        {
            var piece = Go("Piece" + i, go);
            piece.tag = TagsAndLayers.MiniCubes3DTag;
            // For i = 5: x = 1 * 0.5 - 0.25 = 0.25; y uses 5 / 2 % 2 = 0, giving -0.25; z uses 5 /
            // 4 = 1, giving 0.25. Eight pieces fill a 2 by 2 by 2 block. Four pieces make a single
            // layer at z = -0.25. Six pieces add two pieces of the second layer.
            piece.transform.localPosition = new Vector3(i % 2 * 0.5f - 0.25f, i / 2 % 2 * 0.5f - 0.25f, i / 4 * 0.5f - 0.25f);
            piece.transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
            Add<Rigidbody>(piece);
            Add<BoxCollider>(piece);
            Add<MeshRenderer>(piece);
            Add<LittleCube3D>(piece);
        }
        return go;
    }

    private static GameObject SpikesPrefab()
    {
        var go = Prefab("Spikes3D");
        var spikes = Add<Spikes3D>(go);
        // Each side holds two spike pieces and a DestroyedSpikes3D, which is set into _spikesUp,
        // _spikesDown, _spikesLeft or _spikesRight.
        foreach (var side in new[] { "Up", "Down", "Left", "Right" })
        {
            var part = Go("Spikes" + side, go);
            for (int i = 0; i < 2; i++)
            {
                var piece = Go("Spike" + i, part);
                Add<Rigidbody>(piece);
                Add<MeshRenderer>(piece);
                Add<LittleSpikes3D>(piece);
            }
            Set(spikes, "_spikes" + side, Add<DestroyedSpikes3D>(part));
        }
        return go;
    }

    /// <summary>
    /// A hero: HeroView on the root; a Model with the animator (the states and triggers the hero
    /// scripts use) and a skinned mesh whose material HeroView takes; and its particles.
    /// </summary>
    private static GameObject HeroPrefab(string name)
    {
        var hero = Prefab(name);
        Add<HeroView>(hero);
        var model = Go("Model", hero);
        var animator = Add<Animator>(model);
        // The default state is idle in lower case, unlike the Idle of the shop views. The hit and
        // idleVar triggers lead to states of the same names.
        animator.SetDefaultState("idle");
        animator.AddTransition("hit", "hit");
        animator.AddTransition("idleVar", "idleVar");
        animator.AddBehaviour(new HeroAnimStates());
        animator.AddBehaviour(new HeroStateMachine());
        Add<HeroAnimEventBridge>(model);
        Add<SkinnedMeshRenderer>(Go("Mesh", model)).sharedMaterial = new Material();
        Add<ParticleSystem>(Go("Particles", hero));
        return hero;
    }
}
