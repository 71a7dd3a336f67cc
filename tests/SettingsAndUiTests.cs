/*
 * Each test launches the game through the GameTest helpers, drives it with key presses, clicks on
 * named screen methods, focus changes, waits and single frames, then checks which screens are
 * open, the hero body's position, the saved file or the printed output. Most tests need a round
 * running, so they call StartRound before acting. The hero body's local x stands for progress, so
 * an x that holds still across a wait means game time is stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Pause and settings, control choice, graphics quality, the social screens, the segment editor,
/// the blur pass, the small UI; then the shop grid's snapping.
/// </summary>
public class SettingsAndUiTests : GameTest
{
    /// <summary>
    /// The HUD's help groups for each control type sit under this container; tests append the
    /// group's name.
    /// </summary>
    private const string Help = "Screens/HudScreen/HelpContainer/";

    private Transform HeroBody
    {
        get { return Game.Find("World3D/Hero/HeroBody").transform; }
    }

    [Fact]
    public void BackKeyPausesRoundIntoSettingsAndResumes_LosingFocusStopsTime()
    {
        Launch();
        StartRound();
        // Escape during a round swaps the HUD for the settings, and the unchanged x after half a
        // second shows the round is paused rather than just covered.
        Game.Key(KeyCode.Escape);
        Assert.True(IsOpen("Screens/SettingsScreen"));
        Assert.False(IsOpen("Screens/HudScreen"));
        float paused = HeroBody.localPosition.x;
        Game.Wait(0.5f);
        Assert.Equal(paused, HeroBody.localPosition.x);
        // Closing with the argument "true" returns to the HUD.
        Game.Click("Screens/SettingsScreen", "Close", "true");
        Assert.True(IsOpen("Screens/HudScreen"));
        Assert.False(IsOpen("Screens/SettingsScreen"));

        // Losing focus alone freezes the run over a full second, with no screen change asserted
        // before focus comes back.
        Game.Focus(false);
        float x = HeroBody.localPosition.x;
        Game.Wait(1f);
        Assert.Equal(x, HeroBody.localPosition.x);
        // Back in focus, the round waits in the settings, still frozen.
        Game.Focus(true);
        Assert.True(IsOpen("Screens/SettingsScreen"));
        Game.Wait(1f);
        Assert.Equal(x, HeroBody.localPosition.x);
    }

    [Fact]
    public void ChosenControlIsSavedAndHudHelpFollowsIt()
    {
        Launch();
        StartRound();
        // Swipe is the control in use at the start, so its help group shows first.
        Assert.True(IsOpen(Help + "SwipeHelpGroup"));
        Game.Key(KeyCode.Escape);
        Game.Click("Screens/SettingsScreen", "OnControls");
        Game.Click("Screens/SelectControlScreen", "OnSelectControl", ((int)HeroInputDetector.ControlType.Tap).ToString());
        // The choice is checked in the saved file before either screen is left, so it is written
        // at the moment of choosing.
        Assert.Equal(HeroInputDetector.ControlType.Tap, SavedFile().ControlType);

        Game.Click("Screens/SelectControlScreen", "OnBack");
        Game.Click("Screens/SettingsScreen", "Close", "true");
        Assert.True(IsOpen(Help + "TapHelpGroup"));
        Assert.False(IsOpen(Help + "SwipeHelpGroup"));
    }

    [Fact]
    public void ChosenGraphicsLevelAppliesAtOnceAndIsSavedOnClose()
    {
        Launch();
        Assert.Equal(Optimization.QualityGraphicsLevel.High, Save.Quality);
        Game.Click("Screens", "ShowScreen", "GraphicsQualityScreen");
        // The screen's Low button is pressed, and the asserts below give its settings: the engine
        // quality index equal to the Medium value's number, a 60 frame target, a shorter fixed
        // step, two mini cubes, no spike sheets and no background particles.
        Game.Click("Screens/GraphicsQualityScreen/Low", "OnClick");

        Assert.Equal((int)Optimization.QualityGraphicsLevel.Medium, QualitySettings.GetQualityLevel());
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0.02222222f, Time.fixedDeltaTime);
        Assert.Equal(2, DestroyedCubes3D.CountEnableMiniCubes);
        Assert.False(Optimization.isSpikesSheets);
        Assert.False(Game.Find("World3D/MainCamera/BackParticles").activeSelf);
        // Applying is immediate, but the file still holds High until the screen is left with
        // OnBack.
        Assert.Equal(Optimization.QualityGraphicsLevel.High, SavedFile().Quality);

        Game.Click("Screens/GraphicsQualityScreen", "OnBack");
        Assert.Equal(Optimization.QualityGraphicsLevel.Low, SavedFile().Quality);
    }

    [Fact]
    public void RetryScreenOpensLeaderboardAndAchievementsThroughSocialService()
    {
        Launch();
        StartRound();
        // No input is given, so the run ends by itself and the retry screen opens within 900
        // frames.
        for (int i = 0; i < 900 && !IsOpen("Screens/RetryScreen"); i++)
        {
            Game.Frame();
        }
        Assert.True(IsOpen("Screens/RetryScreen"));
        // Output collects what is printed; the social service writes a line for each screen it
        // opens, which is what is matched.
        string output = Output(() =>
        {
            Game.Click("Screens/RetryScreen", "onShowLeaderboard");
            Game.Click("Screens/RetryScreen", "onShowAchievments");
        });
        Assert.Contains("SocialServices: the leaderboard opens", output);
        Assert.Contains("SocialServices: the achievements screen opens", output);
    }

    [Fact]
    public void SegmentPlayedFromEditorRepeatsAfterItsLength()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Segments", "Simple_Easy_3.xml");
        var segment = MainSerializator.Deserialize<SegmentData>(File.ReadAllText(file));
        float length = segment.Segment.Length;
        Launch(segmentFile: file);
        StartRound();

        // Runs until units are made up to three lengths on.
        var made = new HashSet<Vector2>();
        // Units are made a fixed distance ahead of the hero, so stopping at three lengths less
        // that distance leaves units made up to about three lengths; the HUD check ends the loop
        // if the hero dies first.
        while (HeroBody.localPosition.x < 3 * length - SegmentMaker.DistanceFromHeroWhenToMakeUnit && IsOpen("Screens/HudScreen"))
        {
            Game.Frame();
            foreach (var unit in Game.Find("World3D/Spawner").GetComponentsInChildren<SegmentedUnit3D>())
            {
                made.Add(unit.transform.localPosition);
            }
        }
        // Every unit comes again one and two lengths on, and nothing else is made.
        foreach (var unit in segment.Units)
        {
            Assert.Contains(new Vector2(unit.Position.x + length, unit.Position.y), made);
            Assert.Contains(new Vector2(unit.Position.x + 2 * length, unit.Position.y), made);
        }
        // Each made position, taken modulo the length, has to be a unit of the segment: with
        // length 40, a unit at x 5 shows at 45 and 85, and 85 % 40 is 5.
        Assert.All(made, p => Assert.Contains(segment.Units, u => u.Position.x == p.x % length && u.Position.y == p.y));
    }

    [Fact]
    public void HorizontalBlurStepsOneTexelOfDownscaledWidth()
    {
        Launch();
        StartRound();
        // One frame lets the blur set its material's vector.
        Game.Frame();
        var blur = Game.Find("World3D/MainCamera").GetComponent<Colorful.GaussianBlurHorizontal>();
        // The material is read through the base blur class's non-public Material property.
        var material = (Material)typeof(Colorful.GaussianBlur).GetProperty("Material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(blur);
        Vector4 direction = material.GetVector("_Direction");
        // The x step is one texel of the downscaled width: a width of 1280 with downscaling 2
        // gives 1/640.
        Assert.Equal(1f / (Driver.ScreenWidth / blur.Downscaling), direction.x);
        Assert.Equal(0f, direction.y);
    }

    [Theory]
    [InlineData(32, "FPS 32", "green")]
    [InlineData(16, "FPS 16", "yellow")]
    [InlineData(8, "FPS 8", "red")]
    public void FpsReadoutShowsFrameRateInItsColour(int rate, string text, string colour)
    {
        Launch();
        // rate * 3 / 2 steps of 1/rate seconds make 1.5 seconds at that rate, e.g. 48 steps of
        // 1/32 s.
        for (int i = 0; i < rate * 3 / 2; i++)
        {
            EngineHost.Step(1f / rate);
        }
        var readout = Game.Find("Screens/FPS").GetComponent<Text>();
        Assert.Equal(text, readout.text);
        // The colour name is read as Color's static property of that name, such as Color.green.
        Assert.Equal(typeof(Color).GetProperty(colour).GetValue(null), readout.color);
    }

    [Fact]
    public void LoadingSpinnerTurnsInEighthTurnTicksEveryFourFramesOrSo()
    {
        Launch();
        Game.Click("Shop/ShopUI", "PlayButtonPressed");
        var spinner = Game.Find("Screens/LoadingScreen/LoadingEffect").transform;
        var angles = new List<int>();
        while (IsOpen("Screens/LoadingScreen"))
        {
            // Angles are rounded and folded into 0 to 359 so each tick can be compared as a
            // multiple of 45.
            angles.Add((int)Math.Round(spinner.localEulerAngles.z) % 360);
            Game.Frame();
        }
        Assert.All(angles, a => Assert.Equal(0, a % 45));
        int ticks = 0;
        for (int i = 1; i < angles.Count; i++)
        {
            if (angles[i] != angles[i - 1])
            {
                // Each change is one eighth turn with the angle going down: 0 to 315 gives (0 -
                // 315 + 360) % 360 = 45.
                Assert.Equal(45, (angles[i - 1] - angles[i] + 360) % 360);
                ticks++;
            }
        }
        // About one tick for every four frames, give or take one.
        Assert.InRange(ticks, angles.Count / 4 - 1, angles.Count / 4 + 1);
    }

    [Theory]
    [InlineData(0.7f, 1)]
    [InlineData(0.8f, 2)]
    public void ShopGridSnapsToNearestCellWhenDragEnds(float draggedTo, int cell)
    {
        Launch();
        var grid = Game.Find("Shop/ShopUI/Grid");
        var scroll = grid.GetComponent<ScrollRect>();
        // The position is set between the begin and end drag calls; ending the drag starts the
        // snap, given 1.5 seconds to settle.
        grid.GetComponent<Shop.ScrollGrid>().OnBeginDrag(new PointerEventData());
        scroll.horizontalNormalizedPosition = draggedTo;
        Game.Frame();
        grid.GetComponent<Shop.ScrollGrid>().OnEndDrag(new PointerEventData());
        Game.Wait(1.5f);

        // Three heroes, three cells on screen and one padding cell a side: a cell is half the scroll.
        Assert.Equal(cell * 0.5f, scroll.horizontalNormalizedPosition, 3);
        // The title spaces its letters out, so spaces are removed before it is compared with the
        // hero's name.
        Assert.Equal(Scene.HeroNames[cell], Texts("Shop/ShopUI/Title").Replace(" ", ""));
    }
}
