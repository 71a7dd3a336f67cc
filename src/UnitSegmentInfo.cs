using UnityEngine;

/// <summary>
/// A struct, so every read from a segment's list is a copy that can be shifted without changing the
/// segment.
/// </summary>
public struct UnitSegmentInfo
{
    public enum UnitSegmentType
    {
        Cub,
        Coin,
        Bullets,
        Shield
    }

    public Vector3 Position;
    public UnitSegmentType UnitType;

    // Sides of a cube that carry spikes.
    public bool IsUp;
    public bool IsDown;
    public bool IsLeft;
    public bool IsRight;
}
