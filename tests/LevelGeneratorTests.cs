using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelGeneratorTests
{
    private static readonly string[] SegmentFiles =
    {
        "Tutorial_Easy_3", "Simple_Easy_3", "Simple_Easy_3_b", "Simple_Medium_3", "Simple_Easy_4", "Simple_Medium_4", "Relax_Easy_3", "Relax_Easy_4"
    };

    /// <summary>
    /// Lays out the level data as the scene holds it: the segment files and a card hierarchy with
    /// five cards for round 0 and one for round 1, then runs BaseDataLevel.Init.
    /// </summary>
    private static BaseDataLevel MakeLevel()
    {
        EngineHost.Reset();
        EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "level-test-" + Guid.NewGuid());
        SimpleSingelton<SaveDataFile>.Instance.Init();

        BaseDataLevel level = null;
        EngineHost.BuildScene(() =>
        {
            var go = new GameObject("BaseDataLevel");
            level = go.AddComponent<BaseDataLevel>();
            level.bdSegments = go.AddComponent<BaseDataSegments>();
            level.bdSegments.SegmentsXML = SegmentFiles.Select(f => Resources.Load<TextAsset>("Segments/" + f)).ToArray();
            level.bdCards = go.AddComponent<BaseDataCards>();
            level.bdCards.AllCards = new GameObject("AllCards");
            var rounds = level.bdCards.AllCards.AddComponent<RoundSetup>();
            rounds.Start = CardInfo.DifficultyCardType.Casual;
            rounds.CasualRound = new[]
            {
                new StageElementOfRoundInfo { Velocity = 5f, SelectedRoads = new System.Collections.Generic.List<int> { 3 }, CountCards = 4 },
                new StageElementOfRoundInfo { Velocity = 6f, SelectedRoads = new System.Collections.Generic.List<int> { 3, 4 }, CountCards = 1 }
            };
            rounds.MidcoreRound = new StageElementOfRoundInfo[0];
            rounds.HardcoreRound = new StageElementOfRoundInfo[0];
            for (int i = 0; i < 6; i++)
            {
                var card = new GameObject("Card" + i).AddComponent<CardElement>();
                card.transform.SetParent(level.bdCards.AllCards.transform);
                card.Difficulty = CardInfo.DifficultyCardType.Casual;
                card.Element = i < 5 ? 0 : 1;
                card.Segments = new[] { SegmentInfo.DifficultySegmentType.Easy, SegmentInfo.DifficultySegmentType.Medium };
            }
        });
        level.Init();
        return level;
    }

    [Fact]
    public void GeneratedLevel_StartsWithTutorialUntilPassed_JumpsBetweenRounds_AvoidsRepeatedCards()
    {
        var level = MakeLevel();

        var sequence = level.GenerateLevel().sequenceSegmentsWithCards.ToList();
        Assert.Equal(SegmentInfo.ModeSegmentType.Tutorial, sequence[0].SegmentData.Segment.Mode);
        // Round 0: four cards of two segments each; then one jump; then round 1's card.
        var modes = sequence.Skip(1).Select(s => s.SegmentData.Segment.Mode).ToList();
        Assert.Equal(11, modes.Count);
        Assert.Equal(SegmentInfo.ModeSegmentType.Jump, modes[8]);
        Assert.Equal(1, modes.Count(m => m == SegmentInfo.ModeSegmentType.Jump));
        var round0 = sequence.Skip(1).Take(8).ToList();
        Assert.All(round0, s => Assert.Equal(5f, s.SpeedHeroX));
        for (int i = 2; i < round0.Count; i += 2)
        {
            Assert.NotEqual(round0[i - 1].Card.ID, round0[i].Card.ID);
        }
        Assert.Equal(6f, sequence.Last().SpeedHeroX);
        Assert.Equal(1, sequence.Last().Card.Element);

        SimpleSingelton<SaveDataFile>.Instance.Data.BestDistance = 1000;
        var passed = level.GenerateLevel().sequenceSegmentsWithCards;
        Assert.Equal(SegmentInfo.ModeSegmentType.Simple, passed[0].SegmentData.Segment.Mode);
    }
}
