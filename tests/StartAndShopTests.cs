/*
 * The tests launch the game, and some launch it again with the same persistentDataPath so the
 * second session reads the first one's files, as a restart would. They check the shop's labels and
 * buttons, the save, the statistics and the lines the game prints; the Messenger test needs no
 * launch. Label reads the text of a named object's Text component.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Start-up, the hero shop, buying a hero, playing one; the save and statistics across a restart,
/// and Messenger.
/// </summary>
public class StartAndShopTests : GameTest
{
    [Fact]
    public void StartUpLoadsTheSaveAndOpensTheShopWithoutBack()
    {
        Launch();
        Save.Coins = 500;
        Save.HeroBuyAt(2);
        SaveDataFile.Instance.Save();
        // The second launch reads the same directory, so the coins and the hero bought above have
        // to come back from the file.
        Launch(Application.persistentDataPath);
        Assert.True(IsOpen("Shop/ShopUI"));
        Assert.False(IsOpen("Shop/ShopUI/Back"));
        Assert.False(IsOpen("Screens/LoadingScreen"));
        // Two of three owned: hero 0, owned from the start, and hero 2 bought above.
        Assert.Equal("2 / 3", Label("Shop/ShopUI/Counter"));
        Assert.Equal("500", Label("ShopLifeCycle/Coins"));
        // Two launches make two sessions.
        Assert.Equal(2, StatisticDataFile.Instance.Data.Sessions.Count);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FromTheFourthSessionOnlineAnInterstitialIsShownFirst(bool online)
    {
        string log = Output(() =>
        {
            Launch();
            string dir = Application.persistentDataPath;
            for (int session = 2; session <= 4; session++)
            {
                // Sessions 2 and 3 are always online, so only the fourth session's online flag
                // varies between the two cases.
                Launch(dir, online: online || session < 4);
            }
        });
        Assert.True(IsOpen("Shop/ShopUI"));
        // Exactly one interstitial when the fourth session is online, none otherwise; the earlier
        // sessions show none in either case.
        Assert.Equal(online ? 1 : 0, log.Split("ADManager: Interstitial shown").Length - 1);
        // Offline, not even a request is printed in any session.
        Assert.Equal(online, log.Contains("Interstitial request"));
        if (online)
        {
            // The shop's billing starts only once the interstitial is shown.
            Assert.True(log.IndexOf("Interstitial shown") < log.LastIndexOf("GoogleIAB: billing is supported"));
        }
    }

    [Fact]
    public void SelectingAHeroShowsItsNamePriceOrPlayAndTheBoughtCounter()
    {
        Launch();
        Game.Click("Shop/ShopUI/Grid", "ShowCellAtIndex", "1");
        // Hero 1 is not owned, so its price shows where an owned hero shows Play, and the counter
        // counts only hero 0.
        Assert.Equal("K n i g h t ", Label("Shop/ShopUI/Title"));
        Assert.Equal("0.99 USD", Label("Shop/ShopUI/BuyBtn/Text"));
        Assert.Equal("1 / 3", Label("Shop/ShopUI/Counter"));
        Game.Click("Shop/ShopUI/Grid", "ShowCellAtIndex", "0");
        Assert.Equal("R u n n e r ", Label("Shop/ShopUI/Title"));
        Assert.Equal("P l a y ", Label("Shop/ShopUI/BuyBtn/Text"));
    }

    [Fact]
    public void BuyingALockedHeroUnlocksTheButtonsAndBuysItOnlyWhenPaid()
    {
        Launch();
        Game.Click("Shop/ShopUI/Grid", "ShowCellAtIndex", "1");
        // Without payment, the buy attempt leaves the buttons and the raycaster usable, hides the
        // loading mark, and leaves the hero unbought.
        Game.Click("Shop/ShopUI", "PlayButtonPressed");
        Assert.True(Game.Find("Shop/ShopUI/BuyBtn").GetComponent<Button>().interactable);
        Assert.True(Game.Find("Shop/ShopUI/Back").GetComponent<Button>().interactable);
        Assert.True(Game.Find("Shop/ShopUI").GetComponent<GraphicRaycaster>().enabled);
        Assert.False(IsOpen("Shop/ShopUI/BuyBtn/Loading"));
        Assert.False(Save.isHeroBoughtAt(1));
        Assert.Equal("1 / 3", Label("Shop/ShopUI/Counter"));

        // With the billing stub reporting a payment, the same press buys the hero; the file read
        // right after shows it saved at once.
        Prime31.GoogleIAB.PaidForTests = true;
        Game.Click("Shop/ShopUI", "PlayButtonPressed");
        Assert.True(Game.Find("Shop/ShopUI/BuyBtn").GetComponent<Button>().interactable);
        Assert.Equal("P l a y ", Label("Shop/ShopUI/BuyBtn/Text"));
        Assert.Equal("2 / 3", Label("Shop/ShopUI/Counter"));
        var saved = SavedFile();
        Assert.True(saved.isHeroBoughtAt(1));
    }

    [Fact]
    public void PickingAnOwnedHeroClosesTheShopAndStartsARoundAfterTheFirstControlChoice()
    {
        Launch();
        Game.Click("Shop/ShopUI", "PlayButtonPressed");
        Game.Wait(1f);
        Assert.False(IsOpen("Shop/ShopUI"));
        // The first play asks for a control before any round starts.
        Assert.True(IsOpen("Screens/SelectControlScreen"));
        Assert.False(IsOpen("Screens/HudScreen"));
        // Choosing control 0 opens the HUD, and a second later the distance has grown.
        Game.Click("Screens/SelectControlScreen", "OnSelectControl", "0");
        Assert.True(IsOpen("Screens/HudScreen"));
        Game.Wait(1f);
        Assert.True(int.Parse(Label("Screens/HudScreen/Distance")) > 0);
    }

    [Fact]
    public void SaveAndStatisticsSurviveARestart()
    {
        Launch();
        Save.Coins = 500;
        Save.HeroBuyAt(2);
        // The first round plays the tutorial segment, where the hero dies within a few seconds.
        StartRound();
        Game.Wait(5f);
        int coins = Save.Coins;
        int best = Save.BestDistance;
        // The dead round must have left a best distance for the restart to carry.
        Assert.True(best > 0);

        Launch(Application.persistentDataPath);
        Assert.Equal(coins, Save.Coins);
        Assert.Equal(best, Save.BestDistance);
        // Hero 0 is owned from the start, and hero 2 was bought above.
        Assert.Equal(new List<int> { 0, 2 }, Save.BoughtHeroes);
        Assert.Equal(2, StatisticDataFile.Instance.Data.Sessions.Count);
        // The one attempt counts toward the total, while the attempt counter for the new session
        // starts at zero.
        Assert.Equal(1, StatisticDataFile.Instance.Data.CountTotalAttempts);
        Assert.Equal(0, StatisticDataFile.Instance.Data.CountAttemptsInCurrentSession);
    }

    [Fact]
    public void MessengerReachesEveryListenerAndIgnoresAKeyWithNone()
    {
        const string key = "StartAndShopTests.Heard";
        var heard = new List<string>();
        Action<int> first = value => heard.Add("first " + value);
        Action<int> second = value => heard.Add("second " + value);
        Messenger.AddListener(key, first);
        Messenger.AddListener(key, second);
        // Listeners hear in the order they were added; once both are removed, broadcast 3 reaches
        // nobody and must not throw.
        Messenger.Broadcast(key, 1);
        Messenger.RemoveListener(key, first);
        Messenger.Broadcast(key, 2);
        Messenger.RemoveListener(key, second);
        Messenger.Broadcast(key, 3);
        Assert.Equal(new[] { "first 1", "second 1", "second 2" }, heard);
    }

    private string Label(string path)
    {
        return Game.Find(path).GetComponent<Text>().text;
    }

    /// <summary>What the game prints while steps run.</summary>
}
