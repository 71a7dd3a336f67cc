/*
 * Supplies the sequence of segments for a run. CreateLevel builds either a one-segment list from
 * the editor's current segment or a generated level from BaseDataLevel. It resets the cursor and
 * returns the first segment's road count. GetNextSegment walks the list; when the list runs out,
 * it fetches a new batch from the last round for generated levels, or wraps to the start in the
 * editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour
{
    [SerializeField]
    private BaseDataLevel _baseDataLevel;

    private List<SegmetWithCard> _segmentsWithCards;
    private int _indexSegment;
    private GeneratedLevelInfo _info;

    public int CreateLevel()
    {
        _info = null;
        // Set to -1 so the first GetNextSegment lands on index 0.
        _indexSegment = -1;

        if (GameEditorController.TypeWorld == GameEditorController.TypeWorldForLoadSegments.Editor)
        {
            _segmentsWithCards = new List<SegmetWithCard>(1);
            CardInfo card = new CardInfo(CardInfo.DifficultyCardType.Midcore, 0, 0, 0, 
                                         new SegmentInfo.DifficultySegmentType[1], 1, 1, 1, 0, 0);
            _segmentsWithCards.Add(new SegmetWithCard(GameEditorController.CurrentSegment, card, 4));
        }
        else
        {
            _info = _baseDataLevel.GenerateLevel();
            _segmentsWithCards = _info.sequenceSegmentsWithCards;
        }

        int countRoads = 3;

        // Falls back to 3 roads when the first entry is null.
        if (_segmentsWithCards[0] != null)
        {
            countRoads = _segmentsWithCards[0].SegmentData.Segment.CountRoads;
        }

        return countRoads;
    }

    public SegmetWithCard GetNextSegment()
    {
        _indexSegment++;

        if (_indexSegment < _segmentsWithCards.Count)
        {
            return _segmentsWithCards[_indexSegment];
        }

        if (_info != null)
        {
            _segmentsWithCards = _baseDataLevel.GetSegmentsWithCardsFromRound(_info.lastRound, 
                                                                              _info.Difficulty);
        }

        _indexSegment = 0;

        return _segmentsWithCards[_indexSegment];
    }
}
