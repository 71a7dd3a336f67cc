using System.Collections.Generic;

/// <summary>
/// One level segment as stored in its XML file: its description and its units in order of x.
/// </summary>
public class SegmentData
{
    public SegmentInfo Segment;
    public List<UnitSegmentInfo> Units;
    public int ID;

    public SegmentData()
    {
    }

    public SegmentData(SegmentInfo segment, List<UnitSegmentInfo> units)
    {
        Segment = segment;
        Units = units;
    }
}
