/*
 * Tests of what follows a round, each run on a fresh launch from GameTest. A test sets save fields
 * directly, plays a round through PlayRound and then calls handlers on the retry, lottery or
 * double-coins screens by their method names. It checks the in-memory save, the save file read
 * back through SavedFile, and which objects are active. The helpers share the Retry path and
 * OfferNames, and they read the next-gift time that CenterPopBtn keeps in PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What follows a round: the retry screen with its play buttons and centre offer, the lottery's
/// hero spins and gifts, the double-coins ad and sharing the best result.
/// </summary>
public class AfterRoundTests : GameTest
{
    /// <summary>
    /// Prefix of every retry-screen path below; PlayRound also stops when this object is active.
    /// </summary>
    private const string Retry = "Screens/RetryScreen";
    /// <summary>
    /// Offers reports matches in this order, so expected arrays follow it too.
    /// </summary>
    private static readonly string[] OfferNames = { "AdMoneyBtn", "GiftBtn", "LotteryBtn", "AdQuickBtn", "RateBtn" };

    [Theory]
    [InlineData(0, "RetryBtn", "OnRetry", false)]
    [InlineData(2, "QuickBtn", "OnQuickStart", true)]
    public void RetryAndQuickStartStartARound(int boosts, string button, string method, bool quick)
    {
        Launch();
        // Under the prize launch types the retry button stays hidden (see the last test), so
        // Default is set for the play buttons to show.
        Save.LaunchType = SaveData.TypeLaunch.Default;
        // With 0 boosts the retry button shows; with 2 the quick button shows, and using it leaves
        // 1.
        Save.CountQuickStart = boosts;
        PlayRound();
        Assert.True(IsOpen(Retry + "/PlayBtn/" + button));
        Assert.False(IsOpen(Retry + "/PlayBtn/" + (quick ? "RetryBtn" : "QuickBtn")));

        Game.Click(Retry + "/PlayBtn", method);
        Game.Wait(1f);
        var body = Game.Find("World3D/Hero/HeroBody").transform;
        // Over the next 0.5 s the hero covers about 4 units at normal speed and about 8 on a quick
        // start, so the 6 in the last assert separates the two.
        float x = body.position.x;
        Game.Wait(0.5f);

        Assert.True(IsOpen("Screens/HudScreen"));
        Assert.False(IsOpen(Retry));
        Assert.Equal(quick ? 1 : 0, Save.CountQuickStart);
        // Matching the file shows that the decrement was written to the save file, not only kept
        // in memory.
        Assert.Equal(Save.CountQuickStart, SavedFile().CountQuickStart);
        Assert.Equal(quick, IsOpen("World3D/Hero/HeroBody/ShieldView"));
        // The normal speed is 8 units a second, the quick start's 16.
        Assert.Equal(quick, body.position.x - x > 6f);
    }

    [Fact]
    public void PassingTheTutorialMovesLaunchTypeToThePrizeOffer()
    {
        Launch();
        StartRound();
        // Down a lane before the tutorial's spiked cube at 26.5, so the run goes past its end at 40.
        Game.Wait(1.3f);
        Game.Swipe(640f, 400f, 640f, 200f);
        // The round is already running, so PlayRound only plays it to the retry screen.
        PlayRound(false);

        Assert.True(Save.BestDistance > 40);
        Assert.Equal(SaveData.TypeLaunch.FirstPrize100, Save.LaunchType);
        Assert.Equal(SaveData.TypeLaunch.FirstPrize100, SavedFile().LaunchType);
    }

    [Theory]
    [InlineData(true, 300, 20, true, 0, 1, "RateBtn")]
    [InlineData(true, 0, 0, true, 150, 1, "GiftBtn")]
    [InlineData(true, 0, 0, false, 150, 1, "LotteryBtn")]
    [InlineData(true, 0, 0, false, 150, 3, "AdMoneyBtn")]
    [InlineData(false, 0, 0, false, 0, 1, null)]
    public void CentreOfferFollowsItsRules(bool online, int best, int attempts, bool giftReady, int coins, int owned, string offer)
    {
        Launch();
        // The network is cut after launch, and a focus loss and return are passed before the round
        // is played.
        if (!online)
        {
            Game.Net(false);
            Game.Focus(false);
            Game.Focus(true);
        }
        // Each row sets one condition that decides the offer: a best of 300 with 20 attempts gives
        // the rate button, a ready gift the gift, and 150 coins with one hero owned the lottery.
        // Owning three heroes gives the coin video instead, and no offer at all is shown offline.
        Save.LaunchType = SaveData.TypeLaunch.Default;
        Save.BestDistance = best;
        Save.Coins = coins;
        Own(owned);
        StatisticDataFile.Instance.Data.CountTotalAttempts = attempts;
        // One hour ago makes the gift ready, one hour ahead does not. The string uses the current
        // culture, which AssertNextGift parses back.
        PlayerPrefs.SetString(CenterPopBtn.NEXT_FREE_GIFT_DATETIME, DateTime.Now.AddHours(giftReady ? -1 : 1).ToString());
        PlayRound();

        Assert.Equal(offer == null ? new string[0] : new[] { offer }, Offers());
        Assert.Equal(offer != null, IsOpen(Retry + "/CenterPopBtn"));
    }

    [Theory]
    [InlineData(0, 0, 2, true)]
    [InlineData(5, 4, 2, true)]
    [InlineData(5, 0, 3, false)]
    public void HeroSpinCostsHundredCoinsAndDrawsPerThePityRule(int spins, int badTries, int owned, bool wins)
    {
        Launch();
        Save.LaunchType = SaveData.TypeLaunch.Default;
        // 150 less the spin's 100 plus the 3 coins the played round adds gives the 53 asserted
        // below; the gift tests' 3 + earn rests on the same 3.
        Save.Coins = 150;
        Own(owned);
        var stat = StatisticDataFile.Instance.Data;
        stat.LotterySpinCount = spins;
        stat.LotteryBadTrySequence = badTries;
        PlayRound();

        // The argument true opens the hero lottery; false, used by the gift tests, opens the gift.
        Game.Click(Retry, "OpenLottery", "true");
        Spin();

        Assert.Equal(53, Save.Coins);
        Assert.Equal(spins + 1, stat.LotterySpinCount);
        // A win resets the bad-try run to 0, and a miss lengthens it by one.
        Assert.Equal(wins ? 0 : badTries + 1, stat.LotteryBadTrySequence);
        // Three either way: a win adds the one missing hero to the two owned, and the row that
        // misses already owns three.
        Assert.Equal(3, Save.CountBoughtHeroes);
        Assert.True(IsOpen("Lottery/UI/Play"));
        Assert.Equal(wins ? "Newhero!" : "", Plain("Lottery/UI/HeroDesc"));
        if (wins)
        {
            // Only the third hero is not owned, so the rule has to draw it.
            Assert.Equal("Robot", Plain("Lottery/UI/HeroName"));
        }
    }

    [Fact]
    public void CoinVideoOfferAddsTwentyCoinsThatTheRetryScreenShows()
    {
        Launch();
        Save.LaunchType = SaveData.TypeLaunch.Default;
        // All three heroes are owned and the gift is an hour off, so the coin video is the only
        // offer left.
        Own(3);
        PlayerPrefs.SetString(CenterPopBtn.NEXT_FREE_GIFT_DATETIME, DateTime.Now.AddHours(1).ToString());
        PlayRound();
        Assert.Equal(new[] { "AdMoneyBtn" }, Offers());
        int coins = Save.Coins;

        Game.Click(Retry + "/CenterPopBtn", "ShowAdForGold");
        Game.Wait(1f);

        Assert.Equal(coins + 20, SavedFile().Coins);
        // The retry screen's coin label has to show the new total as well.
        Assert.Equal((coins + 20).ToString(), Texts(Retry + "/Coins"));
    }

    [Fact]
    public void GiftAddsTheShownCoinsAndSetsTheNextGiftTime()
    {
        Launch();
        Save.LaunchType = SaveData.TypeLaunch.Default;
        PlayRound();
        // After a fresh launch the gift is offered without setting its time.
        Assert.Equal(new[] { "GiftBtn" }, Offers());

        Game.Click(Retry, "OpenLottery", "false");
        Spin();

        int earn = int.Parse(Plain("Lottery/UI/Coins"));
        Assert.Equal(3 + earn, Save.Coins);
        // The gift amount varies, so only its range and its step of 5 are checked.
        Assert.True(earn >= 50 && earn <= 115 && earn % 5 == 0, "earn " + earn);
        AssertNextGift(360, "Nextgiftin6hours");
    }

    [Theory]
    [InlineData(true, 36)]
    [InlineData(false, 0)]
    public void DoubleCoinsAdAddsThreeTimesTheRoundCoins_OfflineGoesOnToRetry(bool online, int reward)
    {
        // A segment of twelve coins in the hero's lane, then a cube whose spikes kill.
        var units = string.Concat(Enumerable.Range(0, 12).Select(i => Unit(4.5f + i, "Coin", "")));
        var file = Path.Combine(Path.GetTempPath(), "coins-" + Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(file, "<SegmentData><Segment><Name>Coins</Name><Mode>Simple</Mode><Difficulty>Easy</Difficulty><Length>30</Length>"
            + "<CountRoads>3</CountRoads></Segment><Units>" + units + Unit(20.5f, "Cub", "<IsLeft>true</IsLeft>") + "</Units></SegmentData>");
        // Launch reads the segment during its start-up wait, so the file can be deleted right
        // after.
        Launch(null, file);
        File.Delete(file);
        StartRound();
        // Eight seconds cover the run into the spiked cube and the move to the double-coins
        // screen; the 12 coins meet that screen's minimum of 10.
        Game.Wait(8f);
        Assert.True(IsOpen("Screens/DoubleCoinsScreen"));
        Assert.Equal("12", Texts("Screens/DoubleCoinsScreen/Coins"));

        // The network is set only once the screen is open, so the offline row tests the ad button
        // itself.
        Game.Net(online);
        Game.Click("Screens/DoubleCoinsScreen", "ShowAdForGold");
        Game.Wait(1f);

        // Online the reward is 36, three times the 12 coins; offline it is 0 and the screen goes
        // on to retry.
        Assert.Equal(12 + reward, Save.Coins);
        Assert.Equal(12 + reward, SavedFile().Coins);
        Assert.True(IsOpen(Retry));
    }

    [Fact]
    public void SharingTheBestResultPassesDistancePictureAndLinkThenRetry()
    {
        Launch();
        PlayRound();
        Game.Click(Retry, "onSharePopUp");
        Game.Wait(1f);
        Assert.True(IsOpen("Screens/BestResultScreen/TopScore"));

        // onShare prints what it shares, so the console output is captured while it runs.
        string printed = Output(() =>
        {
            Game.Click("Screens/BestResultScreen", "onShare");
            Game.Wait(1f);
        });

        // The expected size is read from the same resource file that the share sends.
        long picture = new FileInfo(Path.Combine(EngineHost.ResourcesPath, "ShareImages", "0.bytes")).Length;
        Assert.Contains("\"I ran 23 m! Can you beat my best run?\", picture of " + picture + " bytes, link https://play.google.com/store/apps/details?id=", printed);
        Assert.False(IsOpen("Screens/BestResultScreen"));
        Assert.True(IsOpen(Retry));
    }

    [Theory]
    [InlineData(SaveData.TypeLaunch.ThirdPrize80, 80, 15, SaveData.TypeLaunch.FourthPrize75, "Nextgiftin15minutes")]
    [InlineData(SaveData.TypeLaunch.FourthPrize75, 75, 60, SaveData.TypeLaunch.FivethPrizeBig, "Nextgiftin1hour")]
    [InlineData(SaveData.TypeLaunch.FivethPrizeBig, 120, 360, SaveData.TypeLaunch.Default, "Nextgiftin6hours")]
    public void GiftScheduleFollowsTheLaunchType(SaveData.TypeLaunch type, int earn, int minutes, SaveData.TypeLaunch next, string text)
    {
        Launch();
        // Each row starts from one prize type and expects its fixed gift, the wait before the next
        // gift and the type that follows.
        Save.LaunchType = type;
        PlayRound();
        Assert.Equal(new[] { "GiftBtn" }, Offers());

        Game.Click(Retry, "OpenLottery", "false");
        Spin();

        Assert.Equal(earn.ToString(), Plain("Lottery/UI/Coins"));
        Assert.Equal(3 + earn, Save.Coins);
        Assert.Equal(next, Save.LaunchType);
        AssertNextGift(minutes, text);
    }

    [Fact]
    public void LaunchTypeStepsFromPrizeToLotteryToNormalOffers()
    {
        Launch();
        Save.LaunchType = SaveData.TypeLaunch.FirstPrize100;
        PlayRound();
        Assert.Equal(new[] { "GiftBtn" }, Offers());
        Assert.False(IsOpen(Retry + "/PlayBtn/RetryBtn"));

        Game.Click(Retry, "OpenLottery", "false");
        Spin();
        Assert.Equal(103, Save.Coins);
        Assert.Equal(SaveData.TypeLaunch.SecondLottery, Save.LaunchType);
        AssertNextGift(2, "Nextgiftin2minutes");

        // Closing the lottery returns to the retry screen, which now shows the next offer.
        Game.Click("Root", "CloseGravityLottery");
        Game.Wait(1f);
        Assert.Equal(new[] { "LotteryBtn" }, Offers());
        Assert.False(IsOpen(Retry + "/PlayBtn/RetryBtn"));

        Game.Click(Retry, "OpenLottery", "true");
        Spin();
        // The surprise that the first lottery closed while it was hidden stays open this time.
        var surprise = Game.Find("Lottery/Core/SurpriseHero").GetComponent<Animator>();
        Assert.Equal(Animator.StringToHash("Opened"), surprise.GetCurrentAnimatorStateInfo(0).shortNameHash);
        Assert.Equal(3, Save.Coins);
        // The hero spin's 100 coins take the 103 down to 3.
        Assert.Equal(SaveData.TypeLaunch.ThirdPrize80, Save.LaunchType);
        Assert.Equal(SaveData.TypeLaunch.ThirdPrize80, SavedFile().LaunchType);

        Game.Click("Root", "CloseGravityLottery");
        Game.Wait(1f);
        Assert.True(IsOpen(Retry + "/PlayBtn/RetryBtn"));
    }

    /// <summary>
    /// Plays the shop's hero until the retry screen is open, passing through the best-result and
    /// double-coins screens that a long run can bring.
    /// </summary>
    private void PlayRound(bool start = true)
    {
        if (start)
        {
            StartRound();
        }
        // Time advances one frame at a time for up to 120 s. If the retry screen never opens, the
        // loop just ends and the caller's asserts fail.
        for (float t = 0f; t < 120f && !IsOpen(Retry); t += Driver.FrameTime)
        {
            Game.Frame();
            // A long run can open these screens before retry; each is closed with the handler that
            // leads onward.
            if (IsOpen("Screens/BestResultScreen"))
            {
                Game.Click("Screens/BestResultScreen", "onOk");
            }
            if (IsOpen("Screens/DoubleCoinsScreen"))
            {
                Game.Click("Screens/DoubleCoinsScreen", "OpenNextScreen");
            }
        }
        // The retry screen's contents get a second to settle before tests read them.
        Game.Wait(1f);
    }

    /// <summary>Drags the lottery's left cube into the core and waits for what it opens into.</summary>
    private void Spin()
    {
        // The lottery needs half a second to open before the cube can be dragged.
        Game.Wait(0.5f);
        // A horizontal drag from the left cube to the core.
        Game.Drag(328f, 360f, 640f, 360f);
        Game.Wait(6f);
    }

    private void Own(int count)
    {
        // Heroes 0 to count-1, for example 0 and 1 for a count of 2. Saving writes them to the
        // save file too.
        Save.BoughtHeroes = Enumerable.Range(0, count).ToList();
        SaveDataFile.Instance.Save();
    }

    private string[] Offers()
    {
        return OfferNames.Where(n => IsOpen(Retry + "/CenterPopBtn/" + n)).ToArray();
    }

    /// <summary>A decorated text without the spaces between its letters.</summary>
    private string Plain(string path)
    {
        return Texts(path).Replace(" ", "");
    }

    private void AssertNextGift(int minutes, string text)
    {
        var next = DateTime.Parse(PlayerPrefs.GetString(CenterPopBtn.NEXT_FREE_GIFT_DATETIME));
        // The time was set at its moment plus minutes; since then up to a minute may pass, so the
        // gap lies between minutes-1 and minutes.
        Assert.InRange((next - DateTime.Now).TotalMinutes, minutes - 1, minutes);
        // Once a gift is opened, the hero-name label shows when the next gift comes.
        Assert.Equal(text, Plain("Lottery/UI/HeroName"));
    }


    private static string Unit(float x, string type, string extra)
    {
        // The invariant culture writes x with a decimal point, such as 4.5, whatever the machine's
        // culture. y 1.5 is the middle lane.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "<UnitSegmentInfo><Position><x>{0}</x><y>1.5</y></Position><UnitType>{1}</UnitType>{2}</UnitSegmentInfo>", x, type, extra);
    }
}
