/*
 * Moves the hero's rigidbody in FixedUpdate at a forward x speed while steering y toward the
 * current target road. It also runs the timed phases of a quick start and, after death, a
 * forward-then-back roll that ends by choosing the next UI screen. Hero drives it through Init,
 * Setup, StartGame and Die, and it reports trigger hits back to Hero. While _notInit is set,
 * FixedUpdate does nothing; StartGame clears it, and the end of the death roll sets it again.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroBody : MonoBehaviour
{    
    private Hero _hero;

    private Rigidbody _body;          
    private Transform _trans;
    [SerializeField]
    private CheckInternet _checkInternet;

    public Optimization optimization;
    public GameObject cameraHero;
    public GameObject trail;
    public ParticleSystem wind;

    // последняя точка для героя (земля или платформа), к которой надо обратиться
    private float _targetRoadY; 
    private Vector2 _currentSpeed; // максимальный вектор скорости
    private Vector2 _speed; // значения, согласно которым перемещаем объект

    private float _distanceWhenDrag; // расстояние с котобого начинаем замедлятся при отклонении к тагету
    private float _deflectionFromTargetRoad; // отклонение от таргета, которое можно игнорировать

    private bool _isDead;

    private Vector3 _speedDead;

    private Collider _collider;
    private bool _notInit;

    private Vector3 _newVelocity;
    private float durationRoll;
    private float timeRoll;
    private float maxSpeedRoll;

    private bool _isQuickStart;
    private QuickStartState _stateQuickStart;
    private DeadState _stateDead;
    private enum DeadState
    {
        Enter,
        RollForward,
        RollBack
    }
    private enum QuickStartState
    {
        Enter,
        Finish,
        Exit,
    }
    private float _timeQuickStart;
    private float _quickSpeedX;

    #region PROPERTIES
    public bool IsQuickStart { get { return _isQuickStart; } }
    public float TargetRoadY { set{ _targetRoadY = value; }}
    public Vector3 Position { get{ return transform.localPosition; } }
    public float VelocityY { get{ return _newVelocity.y; } }
    #endregion

    #region UNITY_FUNC and INIT / DISPOSE / RESET
    void Awake()
    {
        // FixedUpdate stays idle until StartGame clears this flag.
        _notInit = true;
        _body = gameObject.GetComponent<Rigidbody>();
        _trans = gameObject.GetComponent<Transform>();
    }

    public void Init(Hero hero)
    {
        Messenger.AddListener<float>("OnChangeSpeedHero", OnChangeSpeedHero);

        _isQuickStart = false;
        _currentSpeed = SimpleSingelton<BalanceData>.Instance.HeroBody.Speed;
        _quickSpeedX = SimpleSingelton<BalanceData>.Instance.HeroBody.QuickSpeed.x;
        _speed = _currentSpeed;
        _newVelocity = default(Vector3);
        _notInit = true;
        _collider = GetComponent<Collider>();
        _speedDead = Vector3.zero;
        _hero = hero;
        _distanceWhenDrag = SimpleSingelton<BalanceData>.Instance.HeroBody.DistanceWhenDrag;
        _deflectionFromTargetRoad = SimpleSingelton<BalanceData>.Instance.HeroBody.DeflectionFromTargetRoad;
        // The body stays inactive between Init and StartGame.
        gameObject.SetActive(false);
    }

    public void Setup(float startRoadY, Transform heroViewTransform)
    {
        _notInit = true;
        heroViewTransform.SetParent(transform);
        heroViewTransform.transform.localPosition = Vector3.zero;
        _targetRoadY = startRoadY;
        
        // Each attempt starts at the configured x, on the starting road height, at depth 0.
        transform.localPosition = new Vector3(SimpleSingelton<BalanceData>.Instance.HeroBody.StartPositionX, startRoadY, 0);
    }

    public void Dispose()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region PUB FUNC START STOP
	public IEnumerator StartGame(bool isQuickStart, float timeQuickStart, float speed)
    {
        // The Enter phase is 0.2 seconds shorter than the given time, so 4.25 leaves 4.05 seconds
        // at full quick speed.
        _timeQuickStart = timeQuickStart - .2f;
        _isQuickStart = isQuickStart;
        if(isQuickStart)
        {
            _stateQuickStart = QuickStartState.Enter;
            _speed = SimpleSingelton<BalanceData>.Instance.HeroBody.QuickSpeed;
            _speed.x *= speed;
            _quickSpeedX = _speed.x;
            cameraHero.SetActive(true);
            trail.SetActive(true);
            wind.emissionRate = 40;
            _hero.View.ParticlesEnable = false;
            // With the collider off, nothing can be hit during the fast part of a quick start.
            _collider.enabled = false;
        }
        else
        {
            trail.SetActive(false);
            cameraHero.SetActive(false);
            wind.emissionRate = 5;
            _hero.View.ParticlesEnable = true;
            _speed = _currentSpeed;
            _collider.enabled = true;
        }
        

        gameObject.SetActive(true);

        // Waits until the object is really active in the hierarchy before movement and collisions
        // begin.
        while(!gameObject.activeInHierarchy)
        {
            yield return null;
        }

        _notInit = false;
        _isDead = false;
    }

    public void Die()
    {
        _collider.enabled = false;
        _isDead = true;
        // The current forward speed is captured as the starting speed of the death roll.
        _speedDead.x = _speed.x;
        _stateDead = DeadState.Enter;
    }
    #endregion

    #region EVENTS PRIV FUNC
    private void OnChangeSpeedHero(float speedHeroX)
    {
        // Only the base speed is changed; during a quick start, the Exit phase eases toward it.
        _currentSpeed.x = speedHeroX;
    }
    #endregion

    #region FIXED_UPDATE START
    void FixedUpdate()
    {
        // если герой еще не проинициализирован, действий с ним не производим
        if(_notInit)
            return;

        if(_isDead)
        {
            switch(_stateDead)
            {
                case DeadState.Enter:
                    _checkInternet.Check();
                    _stateDead = DeadState.RollForward;
                    // The roll starts forward at the speed the hero had when it died.
                    maxSpeedRoll = _speedDead.x;
                    durationRoll = .75f;
                    timeRoll = 0;
                    _body.MovePosition(transform.position + _speedDead * Time.fixedDeltaTime);
                    break;
                case DeadState.RollForward:
                    timeRoll += Time.fixedDeltaTime;
                    if(timeRoll < durationRoll)
                    {
                        // Over 0.75 seconds the forward speed eases out from the captured value
                        // down to zero.
                        _speedDead.x = maxSpeedRoll - maxSpeedRoll * Utils.Easing.EaseOut(timeRoll / durationRoll, Utils.EasingType.Quadratic);
                        _body.MovePosition(transform.position + _speedDead * Time.fixedDeltaTime);
                    }
                    else
                    {
                        _stateDead = DeadState.RollBack;
                        // The hero then rolls back, starting at -1.5 and easing toward zero over
                        // 1.5 seconds.
                        maxSpeedRoll = -1.5f;
                        _speedDead.x = maxSpeedRoll;
                        durationRoll = 1.5f;
                        timeRoll = 0;
                    }
                    return;
                case DeadState.RollBack:
                    timeRoll += Time.fixedDeltaTime;
                    if(timeRoll < durationRoll)
                    {
                        _speedDead.x = maxSpeedRoll - maxSpeedRoll * Utils.Easing.EaseInOut(timeRoll / durationRoll, Utils.EasingType.Cubic);
                        _body.MovePosition(transform.position + _speedDead * Time.fixedDeltaTime);
                    }
                    else
                    {
                        // Stops further updates once the roll is done.
                        _notInit = true;
                        Messenger.Broadcast("CloseAllScreen");
                        // Screen choice, in order: a new best above 150 shows the best-result
                        // screen; otherwise 10 or more coins, with internet and a rewarded video
                        // available, shows the double-coins screen; otherwise the retry screen.
                        if(SimpleSingelton<SaveDataFile>.Instance.IsNewTop 
                            && SimpleSingelton<SaveDataFile>.Instance.Data.BestDistance > 150)
                        {
                            BestResultScreen.isTopScore = false;
                            Messenger.Broadcast<string>("ShowScreen", ScreensUI.BestResultScreen);
                            BestResultScreen.BeginFadeBack();
                        }
                        else if(_hero.Stat.Coin >= 10 && (CheckInternet.IsConnectedToInternet
                            && ADManager.IsAdAvailable(ADManager.ADType.RewardedVideo)))
                        {
                            DoubleCoinsScreen.Coins = _hero.Stat.Coin;
                            Messenger.Broadcast<string>("ShowScreen", ScreensUI.DoubleCoinsScreen);
                            DoubleCoinsScreen.BeginFadeBack();
                        }
                        else
                        {
                            Messenger.Broadcast<string>("ShowScreen", ScreensUI.RetryScreen);
                            RetryScreen.BeginFadeBack();
                        }
                        Dispose();
                    }
                    break;
            }
            return;
        }

        if(_isQuickStart)
        {
            // The timer counts down by the fixed step. Each phase change adds one second, so any
            // overshoot below zero carries into the next one-second phase.
            _timeQuickStart -= Time.fixedDeltaTime;
            switch(_stateQuickStart)
            {
                case QuickStartState.Enter:
                    if(_timeQuickStart <= 0)
                    {
                        _stateQuickStart = QuickStartState.Finish;
                        _timeQuickStart++;
                        wind.emissionRate = 5;
                        cameraHero.SetActive(false);
                        // After the Enter phase, particles and the collider come back, so the hero
                        // can collide again while still slowing down.
                        _hero.View.ParticlesEnable = true;
                        _collider.enabled = true;
                    }
                    break;
                case QuickStartState.Finish:
                    if(_timeQuickStart <= 0)
                    {
                        _stateQuickStart = QuickStartState.Exit;
                        _speed.x = 2;
                        _timeQuickStart++;
                        // Clearing the Hero flag at this point allows firing and shield pickups
                        // again.
                        _hero.IsQuickStart = false;
                        trail.SetActive(false);
                    }
                    else
                    {
                         float time = _timeQuickStart/1f;
                        // In the Finish phase the timer runs from 1 down to 0, so the speed eases
                        // from the quick x speed down to 2.
                        _speed.x = 2 + (_quickSpeedX - 2) * Utils.Easing.EaseIn(time, Utils.EasingType.Quintic);
                    }
                    break;
                case QuickStartState.Exit:
                    if(_timeQuickStart <= 0)
                    {
                        _speed.x = _currentSpeed.x;
                        _isQuickStart = false;
                    }
                    else
                    {
                        float time = 1f - _timeQuickStart/1f;
                        // In the Exit phase the speed rises over one second from 2 up to the
                        // current base speed.
                        _speed.x = 2 + (_currentSpeed.x - 2) * Utils.Easing.EaseOut(time, Utils.EasingType.Quintic);
                    }
                    break;
            }
        }
        else
        {
            _speed.x = _currentSpeed.x;
        }

        _newVelocity.x = _speed.x;

        // Signed vertical distance to the target road: positive means the target is above, and its
        // absolute value is the remaining distance.
        _route = _targetRoadY - _trans.localPosition.y;
        _distanceRemain = System.Math.Abs(_route);

        // если следует перестраиваться, то
        if(_distanceRemain > _deflectionFromTargetRoad)
        {
            // Dividing by the absolute value gives ±1. A gap inside the allowed deflection gives
            // zero y speed, a gap at or beyond the drag distance gives full y speed, and a smaller
            // gap scales it down; speed 10, drag distance 2 and a remaining gap of 1 give 5.
            float sign = _route / _distanceRemain;
            if(_distanceRemain >= _distanceWhenDrag)
                _newVelocity.y = _speed.y * sign;
            else
                _newVelocity.y = _speed.y * _distanceRemain / _distanceWhenDrag * sign;
        }
        else
        {
            _newVelocity.y = 0;
        } 

        // The rigidbody is moved by velocity times the fixed step, with MovePosition using world
        // position.
        _body.MovePosition(transform.position + _newVelocity * Time.fixedDeltaTime);
        _distance = (int)(Position.x 
                         - SimpleSingelton<BalanceData>.Instance.HeroBody.StartPositionX);
        // The distance is broadcast only on every fifth rendered frame, counted by
        // Time.frameCount, to limit messages.
        if(Time.frameCount % 5 == 0)
        {
            Messenger.Broadcast(GameEvents.OnChangeDistance, _distance);
        }
    }
    private int _distance;
    private float _route;
    private float _distanceRemain;
    #endregion
    #region COLLISIONS
    void OnTriggerEnter(Collider otherCollider) 
    {
        // Small cube fragments are ignored before any tag dispatch.
        if(otherCollider.tag == "MiniCubes3D")
            return;

        switch (otherCollider.tag)
        {
            case "Cube3D":
                Cube3D cube3D = otherCollider.gameObject.GetComponent<Cube3D>();

                // A cube counts only when its own test accepts the hero's local position.
                if(cube3D.IsCollide(transform.localPosition))
                {
                    _hero.OnHeroCollisionCube(cube3D);
                }
                break;

            case "Coin3D":            
                // Each bonus disables its collider first so that it can be picked up only once.
                otherCollider.enabled = false;
                otherCollider.gameObject.GetComponent<Bonus3D>().Disapear();
                _hero.OnHeroCollisionCoin();
                break;
            case "Bullet3D":
                otherCollider.enabled = false;
                otherCollider.gameObject.GetComponent<Bonus3D>().Disapear();
                _hero.OnHeroCollisionBullet();
                break;

            case "Shield3D":
                otherCollider.enabled = false;
                otherCollider.gameObject.GetComponent<Bonus3D>().Disapear();
                _hero.OnHeroCollisionShield(3f);
                break;

        }
    }
    #endregion
}
