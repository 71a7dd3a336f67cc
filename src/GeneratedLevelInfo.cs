using System.Collections.Generic;

public class GeneratedLevelInfo
{
    public CardInfo.DifficultyCardType Difficulty;
    /// <summary>
    /// Nothing here creates the list; it is null until assigned.
    /// </summary>
    public List<SegmetWithCard> sequenceSegmentsWithCards;
    public StageElementOfRoundInfo lastRound;
}
