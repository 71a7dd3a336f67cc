using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the segment built in the scene into segment data.
/// </summary>
public class HierarchyController
{
    public SegmentData GetSegmentData()
    {
        // With no SegmentElement in the scene, segment is null and reading its name throws; with
        // several, only one is read.
        SegmentElement segment = Object.FindObjectOfType<SegmentElement>();

        SegmentInfo info = new SegmentInfo();
        info.Name = segment.name;
        info.Mode = segment.Mode;
        info.Difficulty = segment.Difficulty;
        info.Length = segment.Length;
        info.CountRoads = segment.CountRoads;

        List<UnitSegmentInfo> units = new List<UnitSegmentInfo>();
        UnitSegmentInfo unit;

        // Inactive cubes are skipped, and localPosition is relative to each cube's own parent, not
        // always to the segment.
        CubeElement[] cubes = segment.GetComponentsInChildren<CubeElement>();
        for (int i = 0; i < cubes.Length; i++)
        {
            unit = new UnitSegmentInfo();
            unit.Position = cubes[i].transform.localPosition;
            unit.UnitType = UnitSegmentInfo.UnitSegmentType.Cub;
            unit.IsUp = cubes[i].Up;
            unit.IsDown = cubes[i].Down;
            unit.IsLeft = cubes[i].Left;
            unit.IsRight = cubes[i].Right;
            units.Add(unit);
        }

        BonusElement[] bonuses = segment.GetComponentsInChildren<BonusElement>();
        for (int i = 0; i < bonuses.Length; i++)
        {
            // Bonus units keep all four side flags false.
            unit = new UnitSegmentInfo();
            unit.Position = bonuses[i].transform.localPosition;
            unit.UnitType = GetUnitType(bonuses[i].TypeBonus);
            units.Add(unit);
        }

        // SegmentMaker makes units in list order as the hero reaches them, so they go by x.
        units.Sort((a, b) => a.Position.x.CompareTo(b.Position.x));

        return new SegmentData(info, units);
    }

    private UnitSegmentInfo.UnitSegmentType GetUnitType(BonusElement.BonusSegmentType type)
    {
        switch (type)
        {
            case BonusElement.BonusSegmentType.Coin:
                return UnitSegmentInfo.UnitSegmentType.Coin;
            case BonusElement.BonusSegmentType.Shield:
                return UnitSegmentInfo.UnitSegmentType.Shield;
            // Every bonus type other than Coin and Shield becomes Bullets.
            default:
                return UnitSegmentInfo.UnitSegmentType.Bullets;
        }
    }
}
