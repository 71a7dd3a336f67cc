/*
 * Streams level units into the scene just ahead of the hero. Setup takes the first segment and
 * builds up to a fixed distance past the hero's start. After that, Update moves that limit to the
 * hero's current x plus the same distance whenever no build is running. BuildLevel converts each
 * unit's relative x to absolute by adding the lengths of passed segments, rolls card chances,
 * spawns through Spawner, and yields to spread the work over frames.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

// Создает уровень исходя из данных
// Может корректироваться на лету - зависит от скилла
public class SegmentMaker : MonoBehaviour
{
    /// <summary>
    /// A unit is spawned once its absolute x is at most this far ahead of the hero.
    /// </summary>
    public const float DistanceFromHeroWhenToMakeUnit = 9f;

    [SerializeField]
    private LevelGenerator _levelGenerator;
    [SerializeField]
    private Transform _heroBodyTransform;
    [SerializeField]
    private HeroBody _heroBody;
    [SerializeField]
    private Spawner _spawner;

    private float _currentMakePositionX;
    private int _indexUnit;
    private float _offsetSegmentX;
    private SegmetWithCard _currentSegmentWithCard;
    /// <summary>
    /// Set while BuildLevel runs, so Update never starts a second concurrent build.
    /// </summary>
    private bool _isBuildingLevel;
    /// <summary>
    /// True from Start until Setup, and again after Dispose or an empty first segment; while true,
    /// Update does nothing.
    /// </summary>
    private bool _isDisable;
    /// <summary>
    /// Set when a Jump segment was skipped; the next spawned unit then broadcasts the new segment's
    /// speed and road count.
    /// </summary>
    private bool _isJump;

    // Карты
    private float _lastTimeMakeFireball;
    private float _lastTimeMakeShield;

    private void Start()
    {
        _isDisable = true;
    }

    public int CreateLevel()
    {
        return _levelGenerator.CreateLevel();
    }

    public IEnumerator Setup()
    {
        // Cooldowns start now, so no fireball or shield appears before its first wait has passed.
        _lastTimeMakeFireball = _lastTimeMakeShield = Time.time;
        _indexUnit = 0;
        _offsetSegmentX = 0;
        _currentSegmentWithCard = _levelGenerator.GetNextSegment();
        _currentMakePositionX = SimpleSingelton<BalanceData>.Instance.HeroBody.StartPositionX + 
                                DistanceFromHeroWhenToMakeUnit;

        _isBuildingLevel = false;
        _isDisable = false;
        _isJump = false;

        if (_currentSegmentWithCard != null)
        {
            yield return StartCoroutine(BuildLevel());

            Messenger.Broadcast<float>("OnChangeSpeedHero", _currentSegmentWithCard.SpeedHeroX);
        }
        else
        {
            _isDisable = true;
            yield return null;
        }
    }

    public void Dispose()
    {
        _isDisable = true;
    }

    private void Update()
    {
        if (_isDisable ||
            _isBuildingLevel)
        {
            return;
        }

        _currentMakePositionX = _heroBodyTransform.localPosition.x + DistanceFromHeroWhenToMakeUnit;
        StartCoroutine(BuildLevel());
    }

    // Создание сегментов и юнитов в них
    private IEnumerator BuildLevel()
    {
        bool isNeedMake;

        _isBuildingLevel = true;

        bool isNeedNextUnit = true;
        while (isNeedNextUnit)
        {

            // A while, not an if: a segment with no units is passed over at once, adding its
            // length to the offset.
            while (_indexUnit >= _currentSegmentWithCard.SegmentData.Units.Count)
            {
                _indexUnit = 0;
                _offsetSegmentX += _currentSegmentWithCard.SegmentData.Segment.Length;

                _currentSegmentWithCard = _levelGenerator.GetNextSegment();
                SegmentInfo.ModeSegmentType mode = _currentSegmentWithCard.SegmentData.Segment.Mode;

                // This Jump segment's units are skipped; only its length is added, and the segment
                // after it is loaded.
                if (mode == SegmentInfo.ModeSegmentType.Jump) //! Начинам делать прыжок
                {
                    _isJump = true;
                    _offsetSegmentX += _currentSegmentWithCard.SegmentData.Segment.Length;
                    _currentSegmentWithCard = _levelGenerator.GetNextSegment();
                    yield return null;
                }
            }

            UnitSegmentInfo info = _currentSegmentWithCard.SegmentData.Units[_indexUnit];
            // Building stops once the next unit lies beyond the limit; e.g. with offset 40, a unit
            // at relative x 5 and a limit of 44, 45 > 44 ends this run, and the unit waits for a
            // later Update.
            isNeedNextUnit = info.Position.x + _offsetSegmentX <= _currentMakePositionX;

            if (isNeedNextUnit)
            {
                if (_isJump) //! Заканчиваю делать прыжок и делаю изменения
                {
                    Messenger.Broadcast<float>("OnChangeSpeedHero", _currentSegmentWithCard.SpeedHeroX);
                    Messenger.Broadcast<int>("OnChangeCountRoads", 
                                             _currentSegmentWithCard.SegmentData.Segment.CountRoads);
                    _isJump = false;
                    yield return null;
                }

                // Makes the position absolute before spawning. info is a copy, so the segment's
                // stored data keeps its relative position.
                info.Position.x += _offsetSegmentX;
                // Relax segments spawn every unit without rolling card chances.
                bool isRelax = _currentSegmentWithCard.SegmentData.Segment.Mode == 
                               SegmentInfo.ModeSegmentType.Relax;

                if (isRelax == false)
                {
                    switch (info.UnitType)
                    {
                        case UnitSegmentInfo.UnitSegmentType.Coin:
                            // Card values act as spawn chances against Random.value; e.g. Coins of
                            // 0.3 spawns roughly three coins in ten.
                            isNeedMake = _currentSegmentWithCard.Card.Coins >= Random.value;
                            break;
                        case UnitSegmentInfo.UnitSegmentType.Bullets:
                            isNeedMake = _currentSegmentWithCard.Card.Fireball >= Random.value;
                            // A successful roll is still dropped until FireballWait seconds have
                            // passed since the last fireball; only a spawn resets the timer.
                            isNeedMake &= _lastTimeMakeFireball + _currentSegmentWithCard.Card.FireballWait < Time.time;

                            if (isNeedMake)
                            {
                                _lastTimeMakeFireball = Time.time;
                            }
                            break;
                        case UnitSegmentInfo.UnitSegmentType.Shield:
                            isNeedMake = _currentSegmentWithCard.Card.Shield >= Random.value;
                            isNeedMake &= _lastTimeMakeShield + _currentSegmentWithCard.Card.ShieldWait < Time.time;

                            if (isNeedMake)
                            {
                                _lastTimeMakeShield = Time.time;
                            }
                            break;
                        default:
                            isNeedMake = true;
                            break;
                    }
                }
                else
                {
                    isNeedMake = true;
                }

                if (isNeedMake)
                {
                    _spawner.MakeSegmentUnit(info);
                }

                // Skipped units still advance the index, so a failed roll is not retried.
                _indexUnit++;

                // Quick start yields only on every fifth unit, so it builds about five times as
                // many units per frame.
                if (_heroBody.IsQuickStart) //! Для пущей срочности )
                {
                    if (_indexUnit % 5 == 0)
                    {
                        yield return null;
                    }
                }
                else
                {
                    yield return null;
                }
            }
        }

        _isBuildingLevel = false;
    }
}
