using System.IO;
using UnityEngine;

/// <summary>
/// Keeps SaveData in an XML file under Application.persistentDataPath.
/// </summary>
public class SaveDataFile
{
    private const string FileName = "SaveData.xml";

    public static SaveDataFile Instance
    {
        get { return SimpleSingelton<SaveDataFile>.Instance; }
    }

    public SaveData Data { get; private set; }

    /// <summary>
    /// Whether the last finished attempt beat the best distance.
    /// </summary>
    public bool IsNewTop { get; private set; }

    /// <summary>
    /// Loads the saved data, or starts new data with hero 0 bought and current. The listener is
    /// taken off before it is added, so calling Init again does not add it twice.
    /// </summary>
    public void Init()
    {
        string path = FilePath;
        if (File.Exists(path))
        {
            Data = MainSerializator.Deserialize<SaveData>(File.ReadAllText(path));
        }
        else
        {
            Data = new SaveData();
            Data.HeroBuyAt(0);
            Data.CurrentHero = 0;
            Data.LaunchType = SaveData.TypeLaunch.ZeroTutorial;
            Data.Quality = Optimization.GetQualityLevel();
            Data.SoundsAndMusic = true;
        }
        IsNewTop = false;

        Messenger.RemoveListener<AttemptStatInfo>(GameEvents.OnHeroDiedStats, OnHeroDiedStats);
        Messenger.AddListener<AttemptStatInfo>(GameEvents.OnHeroDiedStats, OnHeroDiedStats);
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, MainSerializator.Serialize(Data));
    }

    /// <summary>
    /// The coins of the round are already in Data, as Hero adds each one when it is taken.
    /// </summary>
    private void OnHeroDiedStats(AttemptStatInfo stat)
    {
        IsNewTop = stat.Distance > Data.BestDistance;
        if (IsNewTop)
        {
            Data.BestDistance = stat.Distance;
        }
        Save();
    }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }
}
