using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void RoundRuns()
    {
        Launch();
        StartRound();
        Game.Wait(30f);
        Assert.True(IsOpen("Screens/RetryScreen"));
    }

    [Fact]
    public void ShopHasPricesOnSecondLaunch()
    {
        Launch();
        Game.Click("Shop/ShopUI/Grid", "ShowCellAtIndex", "1");
        Game.Wait(1f);
        Assert.Contains("0.99", Texts("Shop/ShopUI"));
    }
}
