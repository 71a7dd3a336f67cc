/*
 * Inspector lists of stage elements for each difficulty round, plus the starting difficulty, which
 * defaults to midcore.
 */
using UnityEngine;

public class RoundSetup : MonoBehaviour{

    public StageElementOfRoundInfo[] CasualRound;
    public StageElementOfRoundInfo[] MidcoreRound;
    public StageElementOfRoundInfo[] HardcoreRound;
    public CardInfo.DifficultyCardType Start = CardInfo.DifficultyCardType.Midcore;
}
