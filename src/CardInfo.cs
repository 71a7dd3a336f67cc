using SegmentType = SegmentInfo.DifficultySegmentType;

/// <summary>
/// ID is not set by the constructor and stays 0 until assigned; Segments keeps the caller's array,
/// not a copy.
/// </summary>
public class CardInfo
{
    public enum DifficultyCardType
    {
        Casual,
        Midcore,
        Hardcore
    }

    public int ID;
    public DifficultyCardType Difficulty;
    public int Element;
    public float Tunnel;
    public float Relax;
    public SegmentType[] Segments;
    public float Coins;
    public float Fireball;
    public float Shield;
    public float FireballWait;
    public float ShieldWait;

    public CardInfo(DifficultyCardType difficulty, int element, float tunnel, float relax, SegmentType[] segments,
                    float coins, float fireball, float shield, float fireballWait, float shieldWait)
    {
        Difficulty = difficulty;
        Element = element;
        Tunnel = tunnel;
        Relax = relax;
        Segments = segments;
        Coins = coins;
        Fireball = fireball;
        Shield = shield;
        FireballWait = fireballWait;
        ShieldWait = shieldWait;
    }
}
