using UnityEngine;

/// <summary>
/// Tuning values, read by Init from Resources/Balance.xml. Distances and speeds are in world
/// units (one road is one unit high), the input radii in fractions of the screen height.
/// </summary>
public class BalanceData
{
    private const string FileName = "Balance";

    public CameraFollowerBalance CameraFollower;
    public HeroBodyBalance HeroBody;
    public InputDetectorBalance InputDetector;

    public void Init()
    {
        TextAsset xml = Resources.Load<TextAsset>(FileName);
        BalanceData data = MainSerializator.Deserialize<BalanceData>(xml.text);
        CameraFollower = data.CameraFollower;
        HeroBody = data.HeroBody;
        InputDetector = data.InputDetector;
    }

    public class CameraFollowerBalance
    {
        public float ShakeAmount;
        public float ChangeViewJumpDuration;
        public float ChangeViewDeadDuration;
        /// <summary>
        /// The camera's offset from the hero for 2, 3, 4 and 5 roads; its y is not used.
        /// </summary>
        public Vector3[] PositionsRelativeCountRoads;
    }

    public class HeroBodyBalance
    {
        public Vector2 Speed;
        public Vector2 QuickSpeed;
        public float DistanceWhenDrag;
        public float DeflectionFromTargetRoad;
        public float StartPositionX;
        public int MaxBullets;
    }

    public class InputDetectorBalance
    {
        public float SwipeMinRadius;
        public float TapMinRadius;
    }
}
