// ReSharper disable once CheckNamespace
public class SegmetWithCard  {
    public SegmentData SegmentData;
    public CardInfo Card;
    /// <summary>
    /// Hero x speed; BaseDataLevel sets it from the round's Velocity or leaves it at 4.
    /// </summary>
    public float SpeedHeroX;

    public SegmetWithCard(SegmentData segment, CardInfo card, float speedHeroX) {
        SegmentData = segment;
        Card = card;
        SpeedHeroX = speedHeroX;
    }
}
