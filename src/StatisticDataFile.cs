using System.IO;
using UnityEngine;

/// <summary>
/// Keeps StatData in an XML file of its own under Application.persistentDataPath. An attempt is
/// counted, and the file saved, when it ends.
/// </summary>
public class StatisticDataFile
{
    private const string FileName = "StatData.xml";

    public static StatisticDataFile Instance
    {
        get { return SimpleSingelton<StatisticDataFile>.Instance; }
    }

    public StatData Data { get; private set; }

    public void Init()
    {
        string path = FilePath;
        Data = File.Exists(path) ? MainSerializator.Deserialize<StatData>(File.ReadAllText(path)) : new StatData();

        Messenger.RemoveListener<AttemptStatInfo>(GameEvents.OnHeroDiedStats, OnHeroDiedStats);
        Messenger.AddListener<AttemptStatInfo>(GameEvents.OnHeroDiedStats, OnHeroDiedStats);
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, MainSerializator.Serialize(Data));
    }

    private void OnHeroDiedStats(AttemptStatInfo stat)
    {
        Data.CountAttemptsInCurrentSession++;
        Data.CountTotalAttempts++;
        Save();
    }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }
}
