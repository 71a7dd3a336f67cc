/// <summary>
/// Design event names for GameAnalytics; the lottery ones are joined with ':' into one event id.
/// </summary>
public class GameAnalyticsEvent
{
    public const string Share = "Share";

    public const string ViewedAdForGold = "ViewedAdForGold";
    public const string ViewedAdForHyperJump = "ViewedAdForHyperJump";
    public const string ViewedAdForTriple = "ViewedAdForTriple";

    public const string LotteryHero = "LotteryHero";
    public const string LotteryLoss = "LotteryLoss";
    public const string LotteryWin = "LotteryWin";
}
