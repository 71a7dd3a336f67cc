/*
 * Assembles a level as a flat sequence of segment-and-card pairs. Init loads the segment and card
 * tables and prebuilds a ring of reusable SegmetWithCard objects, a fixed jump segment and a
 * tutorial segment. GenerateLevel takes the difficulty from the card data, optionally prepends the
 * tutorial, then appends what GetSegmentsWithCardsFromRound produces for each round. _lastCard and
 * _lastSegment carry over between rounds so consecutive picks tend to differ. The returned
 * GeneratedLevelInfo and its list are the same objects on every call and are refilled each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseDataLevel : MonoBehaviour
{
    /// <summary>
    /// Size of the ring of reusable pairs; after this many requests an entry is handed out again
    /// and its fields are overwritten.
    /// </summary>
    private const int MaxCapasitySegmetWithCard = 128;

    public BaseDataSegments bdSegments;
    public BaseDataCards bdCards;

    private CardInfo _lastCard;
    private SegmentData _lastSegment;
    private SegmetWithCard _jumpSegment;
    private SegmetWithCard _tutorialSegment;

    private GeneratedLevelInfo _levelInfo;
    private List<SegmetWithCard> _segmentsWithCards;
    private List<SegmetWithCard> _levelSegmentsWithCards;

    private SegmetWithCard[] _poolSegmetsWithCard;
    private int _poolIndex;

    private SaveData _saveData;

    public void Init()
    {
        _saveData = SimpleSingelton<SaveDataFile>.Instance.Data;

        _poolSegmetsWithCard = new SegmetWithCard[MaxCapasitySegmetWithCard];
        _poolIndex = 0;
        for (int i = 0; i < MaxCapasitySegmetWithCard; i++)
        {
            // The speed given here is replaced each time GetSegmetWithCard hands this entry out.
            _poolSegmetsWithCard[i] = new SegmetWithCard(null, null, 4f);
        }

        _levelInfo = new GeneratedLevelInfo();
        _segmentsWithCards = new List<SegmetWithCard>(MaxCapasitySegmetWithCard);
        _levelSegmentsWithCards = new List<SegmetWithCard>(MaxCapasitySegmetWithCard);

        {
            SegmentInfo jumpSegmentInfo = new SegmentInfo();
            jumpSegmentInfo.Name = "Jump";
            jumpSegmentInfo.Mode = SegmentInfo.ModeSegmentType.Jump;
            jumpSegmentInfo.Length = 9;
            // One jump segment object is shared by every round after the first; it has no card and
            // keeps speed 4.
            _jumpSegment = new SegmetWithCard(new SegmentData(jumpSegmentInfo, null), null, 4f);
        }

        // Both tables must be built before the tutorial segment is fetched below.
        bdSegments.Init();
        bdCards.Init();

        CardInfo card = new CardInfo(CardInfo.DifficultyCardType.Midcore, 0, 0, 0, null, 1, 1, 1, 0, 0);
        SegmentData segmentData = bdSegments.GetSegment(SegmentInfo.ModeSegmentType.Tutorial,
            SegmentInfo.DifficultySegmentType.Easy, 3);
        _tutorialSegment = new SegmetWithCard(segmentData, card, 4f);
    }

    public IEnumerator Setup()
    {
        yield return null;
    }

    public bool isTutorialComplete
    {
        // The tutorial counts as done once the best run passes the tutorial segment's length.
        get { return _saveData.BestDistance > _tutorialSegment.SegmentData.Segment.Length; }
    }

    public GeneratedLevelInfo GenerateLevel()
    {
        CardInfo.DifficultyCardType difficulty = bdCards.GetEditorDifficulty();
        _levelInfo.Difficulty = difficulty;

        var rounds = bdCards.GetRounds(difficulty);
        if (rounds.Length == 0)
        {
            Debug.LogErrorFormat("Нет не одного element в Round AllCards: {0}", difficulty);
        }

        _lastCard = null;
        _lastSegment = null;

        _levelSegmentsWithCards.Clear();

        if (!isTutorialComplete)
        {
            // The tutorial runs at the first round's speed; this index fails when rounds is empty,
            // after the error above has been logged.
            _tutorialSegment.SpeedHeroX = rounds[0].Velocity;
            _levelSegmentsWithCards.Add(_tutorialSegment);
        }


        // This assigns the shared list itself, not a copy, so the previous result is cleared and
        // refilled on the next call.
        _levelInfo.sequenceSegmentsWithCards = _levelSegmentsWithCards;

        for (int i = 0; i < rounds.Length; i++)
        {
            // AddRange copies the entries because GetSegmentsWithCardsFromRound returns the same
            // reused list on every call.
            _levelInfo.sequenceSegmentsWithCards.AddRange(GetSegmentsWithCardsFromRound(rounds[i], difficulty));
        }
        _levelInfo.lastRound = rounds[rounds.Length - 1];
        return _levelInfo;
    }

    public List<SegmetWithCard> GetSegmentsWithCardsFromRound(StageElementOfRoundInfo stageOfRound, CardInfo.DifficultyCardType difficulty)
    {
        int cardRetries, retries, randomRoad;
        CardInfo card = null;
        SegmentData segment = null;

        _segmentsWithCards.Clear();

        randomRoad = UnityEngine.Random.Range(0, stageOfRound.SelectedRoads.Count);
        SegmentInfo.DifficultySegmentType segmentDifficulty;
        int countRoads = stageOfRound.SelectedRoads[randomRoad];

        // The road count is rerolled up to 5 times while it equals the previous segment's, then
        // accepted even if equal. A jump segment separates this round from the previous one.
        // GenerateLevel resets _lastSegment, so the first round gets no jump.
        if (_lastSegment != null)
        {
            retries = 0;
            while (countRoads == _lastSegment.Segment.CountRoads && retries < 5)
            {
                retries++;
                randomRoad = UnityEngine.Random.Range(0, stageOfRound.SelectedRoads.Count);
                countRoads = stageOfRound.SelectedRoads[randomRoad];
            }
            _segmentsWithCards.Add(_jumpSegment);
        }

        int countCards = stageOfRound.CountCards;
        for (int i = 0; i < countCards; i++)
        {
            card = bdCards.GetCard(difficulty, stageOfRound.ElementStage);

            cardRetries = 0;
            // The same bounded retry is made against the previous card's ID, which also carries
            // across rounds.
            while (_lastCard != null && card.ID == _lastCard.ID && cardRetries < 5)
            {
                cardRetries++;
                card = bdCards.GetCard(difficulty, stageOfRound.ElementStage);
            }
            _lastCard = card;

            var rand = UnityEngine.Random.value;

            // Relax acts as a probability against Random.value in 0..1: Relax 0.3 inserts a relax
            // segment about 30% of the time, and Relax 1 always does.
            bool isForseRelax = card.Relax > 0 && card.Relax >= rand;
            int count = card.Segments.Length;

            // With 5 segments half is 2, so the relax segment follows the third; with 1 segment it
            // follows the only one.
            int half = count / 2;

            for (int j = 0; j < count; j++)
            {
                segmentDifficulty = card.Segments[j];
                segment = bdSegments.GetSegment(SegmentInfo.ModeSegmentType.Simple, segmentDifficulty, countRoads);

                retries = 0;
                // Retries up to 5 times to avoid repeating the previous segment, which may be from
                // the previous card or round.
                while (_lastSegment != null && segment.ID == _lastSegment.ID && retries < 5)
                {
                    retries++;
                    segment = bdSegments.GetSegment(SegmentInfo.ModeSegmentType.Simple, segmentDifficulty, countRoads);
                }
                _lastSegment = segment;

                _segmentsWithCards.Add(GetSegmetWithCard(segment, card, stageOfRound.Velocity));

                if (isForseRelax && j == half)
                {
                    segment = bdSegments.GetSegment(SegmentInfo.ModeSegmentType.Relax,
                        SegmentInfo.DifficultySegmentType.Easy, countRoads);
                    _segmentsWithCards.Add(GetSegmetWithCard(segment, card, stageOfRound.Velocity));
                }

            }
        }
        return _segmentsWithCards;
    }

    private SegmetWithCard GetSegmetWithCard(SegmentData segment, CardInfo card, float speedHeroX)
    {
        // The index increments before use, so slot 1 is handed out first and slot 0 only after
        // wrapping.
        _poolIndex++;
        if (_poolIndex >= MaxCapasitySegmetWithCard)
        {
            _poolIndex = 0;
        }
        SegmetWithCard sc = _poolSegmetsWithCard[_poolIndex];
        sc.SegmentData = segment;
        sc.Card = card;
        sc.SpeedHeroX = speedHeroX;
        return sc;
    }
}
