/// <summary>
/// A segment element of the editor that snaps itself to the segment's grid.
/// </summary>
public interface IAlignElement
{
    void AlignToGrid();
}
