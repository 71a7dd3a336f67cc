/*
 * Segment unit that, on pool setup, registers itself with the ReturnToPool component in its
 * children.
 */
using UnityEngine;

public class Bonus3D : SegmentedUnit3D
{
    protected override void InitInPool()
    {
        base.InitInPool();
        gameObject.GetComponentInChildren<ReturnToPool>().Init(this);
    }
}
