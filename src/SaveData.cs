using System.Collections.Generic;

/// <summary>
/// The player's progress, kept by SaveDataFile. Public fields, read/write properties and the
/// parameterless constructor are what XmlSerializer needs.
/// </summary>
public class SaveData
{
    /// <summary>
    /// The gifts of the first launches come in this order, then Default.
    /// </summary>
    public enum TypeLaunch
    {
        ZeroTutorial,
        FirstPrize100,
        SecondLottery,
        ThirdPrize80,
        FourthPrize75,
        FivethPrizeBig,
        Default
    }

    private int _coins;

    /// <summary>
    /// Every change is sent with the new total, so that the coin counters follow it.
    /// </summary>
    public int Coins
    {
        get { return _coins; }
        set
        {
            _coins = value;
            Messenger.Broadcast(GameEvents.OnChangeCountCoins, _coins);
        }
    }

    public int BestDistance;
    public int CurrentHero;
    public HeroInputDetector.ControlType ControlType;
    public Optimization.QualityGraphicsLevel Quality;
    public bool SoundsAndMusic;
    public int CountQuickStart;
    public TypeLaunch LaunchType;
    public List<int> BoughtHeroes = new List<int>();

    public int CountBoughtHeroes
    {
        get { return BoughtHeroes.Count; }
    }

    public bool isHeroBoughtAt(int index)
    {
        return BoughtHeroes.Contains(index);
    }

    public void HeroBuyAt(int index)
    {
        if (!BoughtHeroes.Contains(index))
        {
            BoughtHeroes.Add(index);
        }
    }
}
