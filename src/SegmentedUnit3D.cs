/*
 * Restarting places a pooled unit at the info's position and turns its collider back on. Disapear
 * sends it back to the pool, and subclasses may override both.
 */
using UnityEngine;

/// <summary>
/// Pooled unit placed from a segment's unit info.
/// </summary>
public class SegmentedUnit3D : BasePoolUnit3D
{
    [SerializeField]
    private Collider _collider;

    protected UnitSegmentInfo _info;

    public virtual void Restarting(UnitSegmentInfo info)
    {
        _info = info;
        transform.localPosition = info.Position;
        EnableCollider(true);
    }

    public virtual void Disapear()
    {
        ReturnToPool();
    }

    public void EnableCollider(bool isEnable)
    {
        _collider.enabled = isEnable;
    }
}
