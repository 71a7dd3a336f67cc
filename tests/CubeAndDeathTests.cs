using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Fire, cube hits and death, each on a segment of the test's own played from the segment-editing
/// scene: the hero runs the middle of three lanes (y 1.5) from x 2 at the editor's speed.
/// </summary>
public class CubeAndDeathTests : GameTest
{
    private AttemptStatInfo _stat;

    private Transform Body
    {
        get { return Game.Find("World3D/Hero/HeroBody").transform; }
    }

    private void PlaySegment(float length, params UnitSegmentInfo[] units)
    {
        var info = new SegmentInfo { Name = "Test", Mode = SegmentInfo.ModeSegmentType.Simple, Length = length, CountRoads = 3 };
        string file = Path.Combine(Path.GetTempPath(), "segment-" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(file, MainSerializator.Serialize(new SegmentData(info, units.ToList())));
        Launch(segmentFile: file);
        File.Delete(file);
        Messenger.AddListener<AttemptStatInfo>(GameEvents.OnHeroDiedStats, stat => _stat = stat);
        StartRound();
    }

    private static UnitSegmentInfo Unit(UnitSegmentInfo.UnitSegmentType type, float x, float y = 1.5f)
    {
        return new UnitSegmentInfo { Position = new Vector3(x, y, 0f), UnitType = type };
    }

    private static UnitSegmentInfo Cube(float x, float y = 1.5f, bool left = false, bool up = false, bool down = false)
    {
        var cube = Unit(UnitSegmentInfo.UnitSegmentType.Cub, x, y);
        cube.IsLeft = left;
        cube.IsUp = up;
        cube.IsDown = down;
        return cube;
    }

    /// <summary>Runs frames until the hero reaches x or the round ends.</summary>
    private void RunTo(float x)
    {
        for (int i = 0; i < 3000 && Body.localPosition.x < x && IsOpen("Screens/HudScreen"); i++)
        {
            Game.Frame();
        }
    }

    private int Ammo()
    {
        return Game.Find("Screens/HudScreen/BulletFullCounter").GetComponentsInChildren<Image>().Count(i => i.sprite.name == "HaveBullet");
    }

    private int ActiveCubes()
    {
        return Game.Find("World3D/Spawner").GetComponentsInChildren<Cube3D>().Length;
    }

    [Fact]
    public void Fireball_BreaksTheCubeItHits_AndUsesOneAmmo()
    {
        PlaySegment(100f, Unit(UnitSegmentInfo.UnitSegmentType.Bullets, 12.5f), Cube(20.5f, left: true));
        RunTo(13.5f);
        Assert.Equal(2, Ammo());
        Assert.Equal(1, ActiveCubes());

        Game.Tap(640f, 300f);
        Assert.Equal(1, Ammo());
        Game.Wait(0.5f);
        Assert.Equal(0, ActiveCubes());
        RunTo(22f);
        Assert.True(IsOpen("Screens/HudScreen"));
        Assert.Null(_stat);
        Assert.Equal(1, Scene.Hero.Stat.Fired);
    }

    [Fact]
    public void CubeHit_PlainSideBreaksIt_SpikesKillTheHero()
    {
        PlaySegment(100f, Cube(12.5f), Cube(20.5f, left: true));
        RunTo(14f);
        Assert.Equal(1, Scene.Hero.Stat.CubesDestroyed);
        Assert.Null(_stat);

        RunTo(22f);
        Assert.NotNull(_stat);
        Assert.Equal(1, _stat.CubesDestroyed);
        Assert.False(IsOpen("Screens/HudScreen"));
    }

    /// <summary>
    /// The side the hero meets decides: a move up into a cube meets its bottom, a move down its
    /// top, a run its left side; only spikes on that side kill.
    /// </summary>
    [Theory]
    [InlineData(2.5f, false, false, true, true)]
    [InlineData(0.5f, false, true, false, true)]
    [InlineData(2.5f, true, true, false, false)]
    public void CubeHit_OnlySpikesOnTheSideMetKill(float laneY, bool left, bool up, bool down, bool kills)
    {
        PlaySegment(100f, Cube(20.5f, laneY, left, up, down));
        RunTo(20.2f);
        Game.Swipe(640f, 360f, 640f, laneY > 1.5f ? 500f : 220f);
        RunTo(22f);

        Assert.Equal(kills, _stat != null);
        Assert.Equal(kills ? 0 : 1, Scene.Hero.Stat.CubesDestroyed);
    }

    /// <summary>
    /// Past the cube's centre (the right-hand sector) a touch is no hit; there the vertical move
    /// alone would pick the spikes: rising meets the bottom ones, falling the top ones.
    /// </summary>
    [Fact]
    public void Cube_BehindItsCentre_IsNoHit_AndTheVerticalMovePicksTheSpikes()
    {
        PlaySegment(100f, Cube(14.5f, 2.5f, down: true), Cube(14.5f, 0.5f, up: true));
        RunTo(6f);
        var cubes = Game.Find("World3D/Spawner").GetComponentsInChildren<Cube3D>();
        var above = cubes.Single(c => c.transform.localPosition.y == 2.5f);
        var below = cubes.Single(c => c.transform.localPosition.y == 0.5f);
        var rising = new Vector3(15.2f, 1.9f, 0f);
        var falling = new Vector3(15.2f, 1.1f, 0f);

        Assert.False(above.IsCollide(rising));
        Assert.False(below.IsCollide(falling));
        Assert.True(above.IsIntersectSpikes(rising, 16f));
        Assert.False(above.IsIntersectSpikes(rising, -16f));
        Assert.True(below.IsIntersectSpikes(falling, -16f));
        Assert.False(below.IsIntersectSpikes(falling, 16f));
    }

    /// <summary>
    /// Death sends the round's stats, counts the attempt, saves a new best distance and then shows
    /// the best result (a new best over 150), else double coins (10 coins or more and a rewarded ad
    /// loaded, online), else retry.
    /// </summary>
    [Theory]
    [InlineData(165.5f, 0, true, 0, "BestResultScreen")]
    [InlineData(30.5f, 10, true, 0, "DoubleCoinsScreen")]
    [InlineData(30.5f, 9, true, 0, "RetryScreen")]
    [InlineData(30.5f, 10, false, 0, "RetryScreen")]
    [InlineData(30.5f, 0, true, 500, "RetryScreen")]
    public void Death_SavesTheRound_AndShowsTheScreenItEarns(float cubeX, int coins, bool online, int bestBefore, string screen)
    {
        var units = new List<UnitSegmentInfo> { Cube(cubeX, left: true) };
        for (int i = 0; i < coins; i++)
        {
            units.Add(Unit(UnitSegmentInfo.UnitSegmentType.Coin, 12.5f + i));
        }
        PlaySegment(cubeX + 50f, units.ToArray());
        Save.BestDistance = bestBefore;
        Game.Net(online);
        RunTo(cubeX);
        Game.Wait(3f);

        Assert.InRange(_stat.Distance, cubeX - 4f, cubeX - 2f);
        Assert.Equal(coins, _stat.Coin);
        Assert.Equal("Runner", _stat.NameHero);
        Assert.Equal(1, StatisticDataFile.Instance.Data.CountTotalAttempts);
        var saved = SavedFile();
        Assert.Equal(Math.Max(bestBefore, _stat.Distance), saved.BestDistance);
        Assert.Equal(coins, saved.Coins);
        Assert.True(IsOpen("Screens/" + screen));
        Assert.Equal(1, new[] { "BestResultScreen", "DoubleCoinsScreen", "RetryScreen", "HudScreen" }.Count(s => IsOpen("Screens/" + s)));
    }
}
