/*
 * Loads segment definitions from XML assets, groups them by mode, difficulty and road count, and
 * serves them in shuffled order. Init must run before GetSegment. Each group keeps a cursor, so
 * every segment in a group is handed out once before the group is reshuffled and reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseDataSegments : MonoBehaviour
{
    public TextAsset[] SegmentsXML;
    private Dictionary<string, List<SegmentData>> _tableSegments;
    private Dictionary<string, int> _segmentCursors;

    public void Init()
    {
        TextAsset xml;
        SegmentData data;
        string key;
        int id = 0;

        _tableSegments = new Dictionary<string, List<SegmentData>>();
        _segmentCursors = new Dictionary<string, int>();

        for (int i = 0; i < SegmentsXML.Length; i++)
        {
            xml = SegmentsXML[i];
            data = MainSerializator.Deserialize<SegmentData>(xml.text);

            key = GetKey(data.Segment.Mode, data.Segment.Difficulty, data.Segment.CountRoads);
            if (!_tableSegments.ContainsKey(key))
            {
                _tableSegments.Add(key, new List<SegmentData>(32));
                _segmentCursors.Add(key, 0);
            }
            // IDs are unique across all groups, letting callers compare them to avoid repeats.
            data.ID = id++;
            _tableSegments[key].Add(data);
        }
        foreach (var value in _tableSegments)
        {
            value.Value.Shuffle();
        }
    }

    private string GetKey(SegmentInfo.ModeSegmentType mode, SegmentInfo.DifficultySegmentType difficulty, int countRoads)
    {
        return string.Format("{0}_{1}_{2}", mode.ToString(), difficulty.ToString(), countRoads.ToString());
    }

    public SegmentData GetSegment(SegmentInfo.ModeSegmentType mode, SegmentInfo.DifficultySegmentType difficulty, int countRoads)
    {
        string key = GetKey(mode, difficulty, countRoads);

        // A combination with no loaded segments throws KeyNotFoundException here.
        var segments = _tableSegments[key];
        int cursor = _segmentCursors[key];
        // With 3 segments the cursor yields indices 0, 1 and 2; the fourth call reshuffles,
        // returns index 0 and stores cursor 1.
        if (cursor >= segments.Count)
        {
            segments.Shuffle();
            cursor = 0;
        }
        _segmentCursors[key] = cursor + 1;
        return segments[cursor];
    }
}
