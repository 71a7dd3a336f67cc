/// <summary>
/// Names of Unity tags and layers that scripts compare against; each value must exist in the
/// project's tag and layer settings, and several differ from their field names, such as "Jump3D".
/// </summary>
public class TagsAndLayers
{
    public const string Hero3DTag = "Hero3D";
    public const string Cube3DTag = "Cube3D";
    public const string Coin3DTag = "Coin3D";
    public const string Shield3DTag = "Shield3D";
    public const string Bullet3DTag = "Bullet3D";
    public const string ChangeCountRoads3DTag = "Jump3D";
    public const string MiniCubes3DTag = "MiniCubes3D";

    public const string Hero3DLayer = "Hero3D";
    public const string Cube3DLayer = "OnlyWithHero3D";
    public const string MiniCubes3DLayer = "MiniCubes3D";

    public const string BreakBallLayer = "BreakBall";
}
