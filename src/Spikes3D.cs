/*
 * Setup turns on each side's debris and sums into _count how many pieces started. Each
 * DestroyedSpikes3D is handed this unit in InitInPool. The NotViewCount setter returns the unit to
 * the pool once the count of pieces out of view reaches _count. DeinitInPool disables the pieces
 * and zeroes both counts.
 */
using UnityEngine;

/// <summary>
/// Spike debris of a broken cube, one piece set per side. It returns to the pool once every started
/// piece is out of view.
/// </summary>
public class Spikes3D : BasePoolUnit3D
{
    [SerializeField]
    private DestroyedSpikes3D _spikesUp;
    [SerializeField]
    private DestroyedSpikes3D _spikesDown;
    [SerializeField]
    private DestroyedSpikes3D _spikesLeft;
    [SerializeField]
    private DestroyedSpikes3D _spikesRight;

    private int _count;
    private int _notViewcount;

    public int NotViewCount
    {
        get { return _notViewcount; }
        set
        {
            _notViewcount = value;
            // Equality rather than >= makes the return fire once: with _count 3 the unit goes back
            // on the third out-of-view piece, not before.
            if (_notViewcount == _count)
            {
                ReturnToPool();
            }
        }
    }

    protected override void InitInPool()
    {
        _spikesUp.Init(this);
        _spikesDown.Init(this);
        _spikesLeft.Init(this);
        _spikesRight.Init(this);
    }

    protected override void DeinitInPool()
    {
        _spikesUp.Disable();
        _spikesDown.Disable();
        _spikesLeft.Disable();
        _spikesRight.Disable();
        _count = 0;
        _notViewcount = 0;
    }

    public void Setup(UnitSegmentInfo info, bool isExplosion)
    {
        _notViewcount = 0;
        _count = _spikesUp.Setup(info.IsUp, isExplosion)
               + _spikesDown.Setup(info.IsDown, isExplosion)
               + _spikesLeft.Setup(info.IsLeft, isExplosion)
               + _spikesRight.Setup(info.IsRight, isExplosion);
    }
}
