/// <summary>
/// Description of a level segment as stored in its XML file: name, mode, difficulty, length and
/// road count.
/// </summary>
public class SegmentInfo
{
    public enum ModeSegmentType
    {
        Simple,
        Relax,
        Tutorial,
        Jump
    }

    public enum DifficultySegmentType
    {
        Easy,
        Medium,
        Hard
    }

    public string Name;
    public ModeSegmentType Mode;
    public DifficultySegmentType Difficulty;
    public float Length;
    public int CountRoads;
}
