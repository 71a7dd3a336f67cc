using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

using Mode = SegmentInfo.ModeSegmentType;
using SegmentType = SegmentInfo.DifficultySegmentType;

/// <summary>
/// The level generator on the example scene's level data: Midcore rounds at speeds 8, 9 and 10 of
/// 2, 2 and 3 cards; one card for each round (Card0: Easy, Easy; Card1: Easy, Medium; Card2:
/// Medium, Hard); the segment files of the game's Resources.
/// </summary>
public class LevelGeneratorTests : GameTest
{
    private CardElement Card(string name)
    {
        return Scene.Level.bdCards.AllCards.transform.Find(name).GetComponent<CardElement>();
    }

    private static string Kind(SegmetWithCard entry)
    {
        return entry.SegmentData.Segment.Mode + "_" + entry.SegmentData.Segment.Difficulty;
    }

    [Fact]
    public void Level_OpensWithTheTutorialUntilPassed_AndJumpsBetweenRounds()
    {
        Launch();
        var sequence = Scene.Level.GenerateLevel().sequenceSegmentsWithCards.ToList();

        Assert.Equal(Mode.Tutorial, sequence[0].SegmentData.Segment.Mode);
        Assert.Equal(8f, sequence[0].SpeedHeroX);
        // The rounds' speeds in turn, with one jump between each two and none before the first.
        var runs = new List<string>();
        foreach (var entry in sequence.Skip(1))
        {
            string run = entry.SegmentData.Segment.Mode == Mode.Jump ? "jump" : entry.SpeedHeroX.ToString(CultureInfo.InvariantCulture);
            if (runs.Count == 0 || runs[runs.Count - 1] != run)
            {
                runs.Add(run);
            }
        }
        Assert.Equal(new[] { "8", "jump", "9", "jump", "10" }, runs);
        Assert.Equal(2, sequence.Count(s => s.SegmentData.Segment.Mode == Mode.Jump));

        // The tutorial is 40 long: passed once the best distance is beyond it.
        Save.BestDistance = 40;
        Assert.Equal(Mode.Tutorial, Scene.Level.GenerateLevel().sequenceSegmentsWithCards[0].SegmentData.Segment.Mode);
        Save.BestDistance = 41;
        Assert.Equal(Mode.Simple, Scene.Level.GenerateLevel().sequenceSegmentsWithCards[0].SegmentData.Segment.Mode);
    }

    /// <summary>
    /// With a second card for round 0, a card is drawn again (up to five times) while it is the last
    /// one, so a repeat takes six draws of it in a row: 1 in 64, against 1 in 2 without the
    /// avoidance. Over 199 draws, 20 repeats would be beyond ten standard deviations.
    /// </summary>
    [Fact]
    public void Cards_AreRarelyTwiceInARow_WhereAnotherExists()
    {
        Launch();
        var second = Scene.Add<CardElement>(Scene.Go("Card0b", Scene.Level.bdCards.AllCards));
        second.Difficulty = CardInfo.DifficultyCardType.Midcore;
        second.Element = 0;
        // One segment a card and no relax, so each entry is one card drawn.
        second.Segments = new[] { SegmentType.Easy };
        Card("Card0").Segments = new[] { SegmentType.Easy };
        Card("Card0").Relax = 0f;
        Scene.Level.Init();

        var round = Scene.Level.bdCards.GetRounds(CardInfo.DifficultyCardType.Midcore)[0];
        var cards = new List<int>();
        for (int i = 0; i < 100; i++)
        {
            cards.AddRange(Scene.Level.GetSegmentsWithCardsFromRound(round, CardInfo.DifficultyCardType.Midcore)
                .Where(s => s.SegmentData.Segment.Mode != Mode.Jump).Select(s => s.Card.ID));
        }

        Assert.Equal(200, cards.Count);
        Assert.InRange(Enumerable.Range(1, cards.Count - 1).Count(i => cards[i] == cards[i - 1]), 0, 19);
    }

    [Fact]
    public void RelaxOfOne_InsertsARelaxSegmentAfterIndexHalf_RelaxOfZeroNever()
    {
        Launch();
        Card("Card0").Relax = 1f;
        Card("Card0").Segments = new[] { SegmentType.Easy, SegmentType.Medium, SegmentType.Easy };
        Card("Card1").Relax = 0f;
        Card("Card2").Relax = 0f;
        Scene.Level.Init();

        var kinds = Scene.Level.GenerateLevel().sequenceSegmentsWithCards.Skip(1).Select(Kind).ToList();
        var round0 = kinds.TakeWhile(k => k != "Jump_Easy").ToList();

        // Three segments: half is 1, so the relax segment comes after the second.
        var card = new[] { "Simple_Easy", "Simple_Medium", "Relax_Easy", "Simple_Easy" };
        Assert.Equal(card.Concat(card), round0);
        Assert.DoesNotContain("Relax_Easy", kinds.Skip(round0.Count));
    }

    /// <summary>Simple, Easy, 3 roads has two segment files: each pair of draws hands out both.</summary>
    [Fact]
    public void Segments_OfAKey_AreEachHandedOutOnceBeforeAnyRepeats()
    {
        Launch();
        var ids = Enumerable.Range(0, 20).Select(i => Scene.Level.bdSegments.GetSegment(Mode.Simple, SegmentType.Easy, 3).ID).ToList();

        for (int i = 0; i < ids.Count; i += 2)
        {
            Assert.NotEqual(ids[i], ids[i + 1]);
        }
    }
}
