/*
 * Keeps the camera at a fixed offset from the hero's body while a game runs, with an optional
 * decaying shake and a smooth move to a new offset when the number of roads changes. Init must run
 * first: it loads the per-road offsets and subscribes to messages. Setup then picks the offset for
 * the starting road count, and StartGame turns on the per-frame Follow call in Update. The
 * road-change and shake handlers only set target values and flags, and Follow applies them on each
 * frame.
 */
using System.Collections;
using UnityEngine;

public class FollowerCamera : MonoBehaviour 
{
    [SerializeField]
    private Transform _heroBodyTransform;
    private bool _isDisable;
    
    private bool _isShake;
    private float _shakeDuration;
    private float _shakeAmount;
    private float _shakeStartDuration;

    private bool _isChangeViewRoads; // для плавного перехода на новый вид при изменении дорог
    private float _changeViewTime;
    private float _changeViewJumpDuration; // длительность плавного перехода к виду
    private float _changeViewDeadDuration; // длительность перехода к герою, когда он умирает
    private float _changeViewSpeed; // движение к новому ракурсу

    private bool _isHeroDied; // погиб ли герой
    private Vector3 _targetPositionWhenHeroDied; // позиция, куда надо переместить камеру при смерти героя

    private Vector3[] _positionsRelativeCountRoads; // позици камеры в зависимости от количества дорог
    private Vector3 _offsetRelativeHero; // смещение камеры относительно героя
    private float _offsetY;

    #region UNITY_FUNC and INIT
    /// <summary>
    /// Starts disabled so that Update does nothing until StartGame runs.
    /// </summary>
    private void Awake()
    {
        _isDisable = true;
    }

    /// <summary>
    /// Must run before Setup, which indexes the offset table loaded here.
    /// </summary>
    public void Init()
    {
        _shakeAmount = SimpleSingelton<BalanceData>.Instance.CameraFollower.ShakeAmount;
        _changeViewJumpDuration = SimpleSingelton<BalanceData>.Instance.CameraFollower.ChangeViewJumpDuration;
        _changeViewDeadDuration = SimpleSingelton<BalanceData>.Instance.CameraFollower.ChangeViewDeadDuration;
        _positionsRelativeCountRoads = SimpleSingelton<BalanceData>.Instance.CameraFollower.PositionsRelativeCountRoads;

        Messenger.AddListener<int, float>("OnChangeCountRoadsAndOffsetY", OnChangeCountRoads);
        Messenger.AddListener<float>("ShakeCamera", OnShake);
    }

    private void OnShake(float duration)
    {
        Shake(duration);
    }

    public IEnumerator Setup(int countRoads)
    {
        _isShake = false;
        _isChangeViewRoads = false;
        _isHeroDied = false;
        // The table starts at two roads, so three roads use index 1, and fewer than two roads
        // throws an out-of-range exception.
        _offsetRelativeHero = _positionsRelativeCountRoads[countRoads - 2];
        // Camera height grows by half a unit per road, so three roads give a height of 1.5.
        _offsetY = countRoads / 2f;
        yield return null;
    }

    public void Dispose()
    {
        _isDisable = true;
    }

    public IEnumerator StartGame()
    {
        _isDisable = false;
        yield return null;
    }
    #endregion

    private void Update()
    {
        if(_isDisable)
            return;

        Follow(_heroBodyTransform.localPosition);
    }

    #region PUB_FUNC SHAKE
    /// <summary>
    /// Ignores zero or negative durations, and a shorter request while a shake is running; a longer
    /// one restarts it. With 0.5 seconds left, a 0.3 request is dropped and a 0.8 request restarts
    /// the shake at 0.8.
    /// </summary>
    private void Shake(float duration)
    {
        if(duration <= 0 || (_isShake && duration < _shakeDuration))
            return;
        _isShake = true;
        _shakeStartDuration = duration;
        _shakeDuration = duration;
    }

    private void OnChangeCountRoads(int countRoads, float offsetY)
    {
        Vector3 newPosition = transform.localPosition;
        // Taking the old offset away from the camera position recovers the hero reference point,
        // and the new offset is added back to it below.
        Vector3 startPosition = transform.position - _offsetRelativeHero;

        _offsetRelativeHero = _positionsRelativeCountRoads[countRoads - 2];
        Vector3 endPosition = startPosition + _offsetRelativeHero;

        // The height adds the offset reported with the event to the half-unit-per-road base used
        // in Setup.
        _offsetY = offsetY + countRoads / 2f;

        endPosition.y = _offsetY;
        // X is zeroed in both points so that the speed measures only the vertical and depth
        // distance, since Follow tracks x directly.
        newPosition.x = endPosition.x = 0;

        // Dividing the distance by the jump duration makes the transition take about that long at
        // a constant speed.
        _changeViewSpeed = Vector3.Distance(newPosition, endPosition) / _changeViewJumpDuration;
        _isChangeViewRoads = true;
    }

    private void OnHeroDied(Vector3 heroPosition)
    {
        _isHeroDied = true;

        Vector3 newPosition = transform.localPosition;
        float offsetZ = 3f;
        _targetPositionWhenHeroDied = heroPosition;
        _targetPositionWhenHeroDied.z -= offsetZ;

        _changeViewSpeed = Vector3.Distance(newPosition, _targetPositionWhenHeroDied) / _changeViewDeadDuration;
    }

    /// <summary>
    /// Called on each enabled frame with the hero's local position. During a road change it moves
    /// toward the target in y and z at a fixed speed, and otherwise it snaps to the target; any
    /// shake is then added on top.
    /// </summary>
    public void Follow(Vector3 heroPosition)
    {
        Vector3 newPosition = transform.localPosition;
        Vector3 endPosition = heroPosition + _offsetRelativeHero;
        endPosition.y = _offsetY;

        if (_isChangeViewRoads)
        {
            // X is left out of the interpolated move so that horizontal tracking never lags during
            // the transition.
            newPosition.x = endPosition.x = 0;

            float step = _changeViewSpeed * Time.deltaTime;
            newPosition = Vector3.MoveTowards(newPosition, endPosition, step);

            // MoveTowards returns exactly the target once the step covers the rest of the way, so
            // this equality ends the transition.
            _isChangeViewRoads = newPosition != endPosition;

            // X is set back directly so the camera keeps up with the hero horizontally.
            newPosition.x = heroPosition.x + _offsetRelativeHero.x;
        }
        else
        {
            newPosition = endPosition;
        }

        if (_isShake)
        {
            // The random offset inside a unit sphere is scaled by the shake strength and by the
            // triangular envelope below.
            newPosition += ShakeFactor * _shakeAmount * Random.insideUnitSphere;
            _shakeDuration -= Time.deltaTime;
            _isShake = _shakeDuration > 0;
        }

        transform.localPosition = newPosition;
    }

    /// <summary>
    /// Envelope from 0 up to 1 and back to 0 over the shake. With a start of 0.3: 0.3 left gives 2,
    /// then 2 - 2 = 0; 0.15 left gives 1; 0.075 left gives 0.5.
    /// </summary>
    private float ShakeFactor
    {
        get {
            float result = _shakeDuration / _shakeStartDuration * 2;
            if (result > 1) {
                result = 2 - result;
            }
            return result;
        }
    }
    #endregion
}
