/*
 * Coordinates one playable hero across attempts. Init wires up its movement, body, shield and
 * fragment helpers and subscribes to messages. Setup picks a hero view from the collection,
 * attaches it to the body and resets the per-attempt state. StartGame begins movement, optionally
 * as a shielded quick start. Afterwards, collision callbacks from the body update bullets, shield
 * and statistics, and can end the attempt through Die, which broadcasts the statistics.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class Hero : MonoBehaviour
{
    public bool IsQuickStart { get; set; }
    public HeroView View { get { return _heroView; } }
    public AttemptStatInfo Stat { get { return _stat; } }

    public bool IsImmortal;
    public bool IsInfinityBullets;

    private AttemptStatInfo _stat;
    [SerializeField]
    private HeroesCollection _heroesCollection;
    [SerializeField]
    private HeroesCollectionFractured _heroesFractured;
    [SerializeField]
    private Spawner _spawner;
    [SerializeField]
    private HeroBody _heroBody;
    [SerializeField]
    private HeroMover _heroMoveBehaviour;
    [SerializeField]
    private HeroInputDetector _heroInputDetector;
    [SerializeField]
    private HeroShield _heroShield;

    [SerializeField]
    private ParticleSystem _particlesDie1;
    [SerializeField]
    private ParticleSystem _particlesDie2;
    [SerializeField]
    private ParticleSystem _particlesDie3;

    private HeroView _heroView;

    private bool _isDead; // погиб ли
    private bool _isShield; // есть ли щит у
    private float _startTime;

    private int _maxBullet;
    private int _countBullet;

    #region CONSOLE
    public void ChangeImmortal()
    {
        IsImmortal = !IsImmortal;
    }

    #endregion

    #region PROPERTIES
    private HeroFractured heroFractured;
    
    /// <summary>
    /// The setter clamps only at the upper bound and broadcasts the new count on each assignment,
    /// including increments and decrements.
    /// </summary>
    int CountBullet {
        get { return _countBullet; }
        set 
        {
            _countBullet = value;
            if(_countBullet > _maxBullet)
                _countBullet = _maxBullet;
            Messenger.Broadcast("OnChangeCountBullets", _countBullet);
        }
    }

    #endregion

    #region UNITY_FUNC and INIT / DISPOSE / RESET
    public void Init()
    {
        _heroesFractured.Init();
        _heroesCollection.Init();
        _heroMoveBehaviour.Init(this);
        _heroBody.Init(this);
        _heroShield.Init();

        _maxBullet = SimpleSingelton<BalanceData>.Instance.HeroBody.MaxBullets;

        Messenger.AddListener<int>("OnChangeCountRoads", OnChangeCountRoads);
        Messenger.AddListener("ShieldFinish", onShieldFinish);
        Messenger.AddListener("OnHitFire", onHitFire);
    }
    
    public IEnumerator Setup(HeroSetupInfo heroSetupInfo)
    {
        // выбираем 1 из героев, делаем активным для него все необходимое
  
        // ставим его в начальную позицию,
        // в родительский объект heroBody,
        yield return StartCoroutine(_heroesCollection.Setup());
        // The mover is set up before the body because the body's starting height comes from the
        // mover's TargetRoadY.
        _heroMoveBehaviour.Setup(heroSetupInfo.CountRoads);
        
        GameObject heroViewObj = _heroesCollection.GetCurrentHero();
        _heroView = heroViewObj.GetComponent<HeroView>();
        _heroView.Setup();
        _heroBody.Setup(_heroMoveBehaviour.TargetRoadY, heroViewObj.transform);
        heroViewObj.SetActive(true);
        // The death particle colors are set from the chosen hero view, so each hero explodes in
        // its own colors.
        _particlesDie1.startColor = _heroView.ColorDeath1;
        _particlesDie2.startColor = _heroView.ColorDeath2;
        _particlesDie3.startColor = _heroView.ColorDeath3;

        _heroShield.Setup();
        heroFractured = _heroesFractured.Prepare(_heroesCollection.IndexHero);

        _isDead = false;
        _isShield = false;

        // Resetting through the property also broadcasts zero to listeners.
        CountBullet = 0;

        // сбрасываем поле ввода
        _heroInputDetector.Reset();

        AudioManager.Instance.Sounds.Hero.SwitchToHero(heroViewObj.name);
    }

    public void Dispose()
    {
        _heroesFractured.Dispose();
        // The implicit bool test of a Unity object is false when the view was never set up or has
        // been destroyed.
        if(_heroView)
            _heroView.ReturnToPool();
        _particlesDie1.Clear();
        _particlesDie2.Clear();
        _particlesDie3.Clear();
        _heroBody.Dispose();
        _heroMoveBehaviour.Dispose();
        _heroShield.Dispose();
    }
    
    public IEnumerator StartGame(bool isQuickStart)
    {
        IsQuickStart = isQuickStart;
        // A new statistics object for each attempt, so counts from earlier runs do not carry over.
        _stat = new AttemptStatInfo();
        _startTime = Time.time;
        yield return StartCoroutine(_heroMoveBehaviour.StartGame());
        float speed = 1;
        if(isQuickStart)
        {
            // The quick-start speed multiplier comes from the saved best distance: 800 or more
            // gives 3, 500 or more gives 2, and any lower distance keeps 1.
            int bestDistance = SimpleSingelton<SaveDataFile>.Instance.Data.BestDistance;
            if(bestDistance >= 800f)
                speed = 3;
            else if(bestDistance >= 500f)
                speed = 2;
            else if(bestDistance >= 300f)
                speed = 1;

            // The shield lasts as long as the quick-start time passed to the body below, so the
            // hero cannot be killed during the fast run.
            BeginShield(4.250f);
            
        }
        yield return StartCoroutine(_heroBody.StartGame(isQuickStart, 4.250f, speed));
        Messenger.Broadcast<bool>("SetEnabledInputOfHero", true);
    
        // Each attempt starts with one bullet once input is enabled.
        CountBullet++;
        _heroView.OnStartGame();
    }
    #endregion

    #region EVENTS PUB and PRIV FUNC
    private void Die()
    {
        // The guard makes sure that several spike hits in one attempt trigger the death effects
        // and statistics only once.
        if(_isDead)
            return;

        _isDead = true;

        Messenger.Broadcast<bool>("SetEnabledInputOfHero", false);
        Messenger.Broadcast<float>("ShakeCamera", .3f);
        AudioManager.Instance.Sounds.Death.Play();
        AudioManager.Instance.Music.PlayDead();
        
        _heroView.OnEndGame();
        _heroBody.Die();
        _heroMoveBehaviour.Die();

        _particlesDie1.Emit(_heroView.CountDeath1);
        _particlesDie2.Emit(_heroView.CountDeath2);
        _particlesDie3.Emit(_heroView.CountDeath3);

        _heroView.gameObject.SetActive(false);
        _heroesFractured.Explode(_heroesCollection.IndexHero, _heroBody.Position);

        // Distance is the body's x progress past the start position, truncated to an int; a body
        // at x = 512.7 with a start of 12 records 500.
        _stat.Distance = (int)(_heroBody.Position.x 
                         - SimpleSingelton<BalanceData>.Instance.HeroBody.StartPositionX);

        _stat.NameHero = _heroesCollection.GetCurrentNameHero();
        _stat.TimePlayed = Time.time - _startTime;
        Messenger.Broadcast("OnHeroDiedStats", _stat);
    }

    private void OnChangeCountRoads(int countRoads)
    {
        // The mover's returned offset is re-broadcast together with the road count, and the camera
        // subscribes to this combined message.
        float offsetY = _heroMoveBehaviour.OnChangeCountRoads(countRoads);
        Messenger.Broadcast("OnChangeCountRoadsAndOffsetY", countRoads, offsetY);
    }

    private void onShieldFinish()
    {
        _isShield = false;
    }

    private void onHitFire()
    {
        // Firing does nothing during a quick start or after death.
        if(IsQuickStart || _isDead)
            return;
        
        // Infinite bullets fire without spending the count or adding to the Fired statistic.
        if(IsInfinityBullets)
        {
            Spawner.Instance.MakeProjectile(_heroBody.Position);
        }
        else if(CountBullet > 0)
        {
            _stat.Fired++;
            CountBullet--;

            Spawner.Instance.MakeProjectile(_heroBody.Position);
            Messenger.Broadcast<int>("OnChangeCountBullets", CountBullet);

            AudioManager.Instance.Sounds.Shoot.Play();
        }
        else
        {
            AudioManager.Instance.Sounds.ShootEmpty.Play();
        }
    }
    #endregion

    #region PUB FUNC (когда герой равзаимодействует с каким-то препятствием или героем)
    
    public void OnHeroCollisionCube(Cube3D cube3D)
    {
        if(_isDead)
            return;

        // Spikes kill only without a shield. With a shield, or when the spikes are not hit, the
        // cube is broken and counted instead.
        if(!_isShield && cube3D.IsIntersectSpikes(_heroBody.Position, _heroBody.VelocityY))
        {
            Die();
            cube3D.SpikesGlow(true);
            Messenger.Broadcast(GameEvents.OnChangeDistance, _stat.Distance);
        }
        else
        {
            // The view's collision reaction plays only when no shield is active.
            if(!_isShield)
            {
                _heroView.CollisionWithCub();
            }
            cube3D.EnableCollider(false);
            cube3D.BreakTorque();
            _stat.CubesDestroyed++;
        }
    }

    public void OnHeroCollisionCoin()
    {
        _stat.Coin++;
        // The coin counts toward both this attempt's statistics and the saved total.
        SimpleSingelton<SaveDataFile>.Instance.Data.Coins++;

        AudioManager.Instance.Sounds.CoinTake.Play();
    }

    public void OnHeroCollisionShield(float durationShield)
    {
        // Pickups are ignored during a quick start, where a shield is already active from
        // StartGame.
        if(IsQuickStart)
            return;

        _stat.Shield++;
        BeginShield(durationShield);
        
    }

    /// <summary>
    /// Shared by pickups and quick start. The flag is cleared again by the ShieldFinish message.
    /// </summary>
    private void BeginShield(float durationShield)
    {
        _isShield = true;
        _heroShield.Begin(durationShield);
        AudioManager.Instance.Sounds.ShieldTake.Play();
    }

    public void OnHeroCollisionBullet()
    {
        _stat.Bullet++;
        CountBullet++;
        AudioManager.Instance.Sounds.ShootTake.Play();
    }

    public void OnHeroGotoNewTargetY(float newTargetY)
    {
        _heroBody.TargetRoadY = newTargetY;
    }
    #endregion
}
