using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The run (units ahead, distance, lanes after a jump), the five control types, the pickups, and
/// the lane and gesture rules. Screen 1280x720: the fire tap (900, 300) is in every type's fire area.
/// </summary>
public class RunAndControlTests : GameTest
{
    private Transform Body
    {
        get { return Game.Find("World3D/Hero/HeroBody").transform; }
    }

    /// <summary>The ammo row: the icons that show a bullet.</summary>
    private int Ammo()
    {
        return Game.Find("Screens/HudScreen/BulletFullCounter").GetComponentsInChildren<Image>()
            .Count(i => i.sprite != null && i.sprite.name == "HaveBullet");
    }

    /// <summary>Plays the shop's hero with the given control, chosen on the very first attempt.</summary>
    private void Play(HeroInputDetector.ControlType control)
    {
        Game.Click("Shop/ShopUI", "PlayButtonPressed");
        Game.Wait(1f);
        Game.Click("Screens/SelectControlScreen", "OnSelectControl", ((int)control).ToString());
        Game.Wait(0.5f);
    }

    /// <summary>The segment units (cubes and pickups) the spawner has out.</summary>
    private List<Transform> Units()
    {
        var spawner = Game.Find("World3D/Spawner").transform;
        return Enumerable.Range(0, spawner.childCount).Select(spawner.GetChild)
            .Where(t => t.gameObject.activeSelf && t.GetComponent<SegmentedUnit3D>() != null).ToList();
    }

    private void RunTo(float x)
    {
        for (int i = 0; i < 3000 && Body.localPosition.x < x; i++)
        {
            Game.Frame();
        }
    }

    private static string Unit(float x, string type, string spikes = "")
    {
        return "<UnitSegmentInfo><Position><x>" + x.ToString(CultureInfo.InvariantCulture) + "</x><y>1.5</y></Position>"
            + "<UnitType>" + type + "</UnitType>" + spikes + "</UnitSegmentInfo>";
    }

    private void AssertLane(float y)
    {
        Game.Wait(0.4f);
        Assert.InRange(Body.localPosition.y, y - 0.05f, y + 0.05f);
    }

    [Fact]
    public void RunMakesUnitsAheadCountsDistanceAndTakesTheNewRoadCountAfterTheJump()
    {
        Launch();
        StartRound();
        var seen = new HashSet<Transform>(Units());
        int made = 0;
        // Round 1 (3 roads) ends by x 168 and its jump adds 9; round 2 (4 roads) runs at least
        // 96 more, so at x 195 the lanes are round 2's, set while the hero held lane 1 (y 1.5).
        for (int frame = 0; Body.localPosition.x < 195f && frame < 3000; frame++)
        {
            if (frame % 30 == 0)
            {
                // A shield pickup, renewed, keeps the hero alive through the level's cubes.
                Scene.Hero.OnHeroCollisionShield(2f);
            }
            Game.Frame();
            float x = Body.localPosition.x;
            var units = Units();
            foreach (var unit in units.Where(u => !seen.Contains(u)))
            {
                made++;
                Assert.InRange(unit.localPosition.x, x, x + SegmentMaker.DistanceFromHeroWhenToMakeUnit + 0.5f);
            }
            seen = new HashSet<Transform>(units);
        }
        Assert.True(made > 10);
        Assert.True(IsOpen("Screens/HudScreen"));
        Assert.InRange(int.Parse(Texts("Screens/HudScreen/Distance")), 190, 193);

        // Two lanes up from lane 1 is y 3.5: only the 4 roads of round 2 have it.
        Game.Swipe(640f, 300f, 640f, 500f);
        Game.Swipe(640f, 300f, 640f, 500f);
        AssertLane(3.5f);
    }

    /// <summary>Each type's move up: a stroke for swipe, a touch on one point for the others.</summary>
    [Theory]
    [InlineData(HeroInputDetector.ControlType.Swipe, 640f, 300f, 640f, 500f)]
    [InlineData(HeroInputDetector.ControlType.Tap, 200f, 500f, 200f, 500f)]
    [InlineData(HeroInputDetector.ControlType.SmartTap, 200f, 690f, 200f, 690f)]
    [InlineData(HeroInputDetector.ControlType.FollowTouch, 300f, 450f, 300f, 450f)]
    [InlineData(HeroInputDetector.ControlType.Gamepad, 100f, 300f, 100f, 300f)]
    public void EachControlMovesTheHeroUpALaneAndFires(HeroInputDetector.ControlType control, float x1, float y1, float x2, float y2)
    {
        Launch();
        Play(control);
        Assert.Equal(1, Ammo());

        Game.Swipe(x1, y1, x2, y2);
        AssertLane(2.5f);
        Game.Tap(900f, 300f);
        Assert.Equal(0, Ammo());
    }

    [Fact]
    public void PickupsAddCoinsAndAmmoUpToTheMaximumAndAShieldBreaksASpikedCube()
    {
        // In the segment editor the one segment repeats: all on the hero's lane 1 (y 1.5).
        string file = Path.Combine(Path.GetTempPath(), "segment-" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(file, "<SegmentData><Segment><Name>Pickups</Name><Mode>Relax</Mode><Difficulty>Easy</Difficulty>"
            + "<Length>40</Length><CountRoads>3</CountRoads></Segment><Units>" + Unit(7.5f, "Coin") + Unit(9.5f, "Bullets")
            + Unit(11.5f, "Bullets") + Unit(13.5f, "Bullets") + Unit(15.5f, "Shield")
            + Unit(20.5f, "Cub", "<IsUp>true</IsUp><IsDown>true</IsDown><IsLeft>true</IsLeft>") + "</Units></SegmentData>");
        Launch(segmentFile: file);
        File.Delete(file);
        // Off the world origin, where the shield's explosion has to go to the hero in world space.
        Game.Find("World3D").transform.position = new Vector3(0f, 0f, 5f);
        int coins = Save.Coins;
        StartRound();
        Assert.Equal(1, Ammo());

        RunTo(8.5f);
        Assert.Equal(coins + 1, Save.Coins);
        Assert.Equal((coins + 1).ToString(), Texts("Screens/HudScreen/Coins"));
        RunTo(10.5f);
        Assert.Equal(2, Ammo());
        RunTo(14.5f);
        Assert.Equal(SimpleSingelton<BalanceData>.Instance.HeroBody.MaxBullets, Ammo());

        RunTo(21.5f);
        Game.Wait(2.5f);
        Assert.Equal(1, (int)Scene.Hero.Stat.CubesDestroyed);
        Assert.True(IsOpen("Screens/HudScreen"));
        Assert.False(IsOpen("Screens/RetryScreen"));

        // The third ammo pickup would have made four: the hero fires only the maximum.
        for (int i = 0; i < 4; i++)
        {
            Game.Tap(900f, 300f);
        }
        Assert.Equal(SimpleSingelton<BalanceData>.Instance.HeroBody.MaxBullets, Scene.Hero.Stat.Fired);
        Assert.Equal(5f, Game.Find("World3D/Hero/HeroShield").transform.position.z);
    }

    [Fact]
    public void LaneMovesStopAtTheTopAndBottomLanes()
    {
        Launch();
        StartRound();
        for (int i = 0; i < 3; i++)
        {
            Game.Swipe(640f, 300f, 640f, 500f);
        }
        AssertLane(2.5f);
        for (int i = 0; i < 3; i++)
        {
            Game.Swipe(640f, 500f, 640f, 300f);
        }
        AssertLane(0.5f);
    }

    [Fact]
    public void FollowTouchTakesTheLaneUnderTheFingerAndTheEdgeLaneBeyondThem()
    {
        Launch();
        Play(HeroInputDetector.ControlType.FollowTouch);
        // The camera looks at y 1.5 from 7 units back with a 60 degree view: y 600 is above the
        // lanes (world y 4.2), y 30 below them (-2.2), and y 360 is on lane 1 (1.5).
        Game.Tap(300f, 600f);
        AssertLane(2.5f);
        Game.Tap(300f, 30f);
        AssertLane(0.5f);
        Game.Tap(300f, 360f);
        AssertLane(1.5f);
    }

    [Fact]
    public void SwipeStrokeBeyondTheMinRadiusMovesAndAShorterOneFires()
    {
        Launch();
        StartRound();
        float radius = SimpleSingelton<BalanceData>.Instance.InputDetector.SwipeMinRadius * Screen.height;

        Game.Swipe(640f, 300f, 640f, 300f + radius * 1.4f);
        AssertLane(2.5f);
        Assert.Equal(1, Ammo());

        Game.Swipe(640f, 300f, 640f, 300f + radius * 0.8f);
        AssertLane(2.5f);
        Assert.Equal(0, Ammo());
    }

    [Fact]
    public void SmartTapGoesByScreenHalfFirstThenKeepsItsDirectionUntilTheFingerGoesBack()
    {
        Launch();
        Play(HeroInputDetector.ControlType.SmartTap);
        // The horizontal guide follows each press to the finger, less the tap radius on its side
        // (the UI's origin is the screen's centre).
        float radius = SimpleSingelton<BalanceData>.Instance.InputDetector.TapMinRadius * Screen.height;
        var guide = Game.Find("Screens/HudScreen/GuideHor").transform;
        // Middle taps on the left third: the first in the upper half goes up.
        Game.Tap(200f, 400f);
        AssertLane(2.5f);
        Assert.Equal(400f - radius - 360f, guide.localPosition.y, 3);
        // 100 pixels lower, more than the swipe radius against up: down.
        Game.Tap(200f, 300f);
        AssertLane(1.5f);
        Assert.Equal(300f + radius - 360f, guide.localPosition.y, 3);
        // The same place again keeps going down.
        Game.Tap(200f, 300f);
        AssertLane(0.5f);
    }
}
