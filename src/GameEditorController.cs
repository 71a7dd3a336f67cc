/// <summary>
/// Chooses where the world takes its segments from: the level generator, or the one segment opened
/// in the segment editor.
/// </summary>
public static class GameEditorController
{
    public enum TypeWorldForLoadSegments
    {
        Generated,
        Editor
    }

    public static TypeWorldForLoadSegments TypeWorld = TypeWorldForLoadSegments.Generated;
    public static SegmentData CurrentSegment;
}
