using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Prime31;
using Shop.IAP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game and the engine stand-in keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does (its scene, its driver) for each test, as a fresh launch
/// of the app would, and offers the few steps that many tests take.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected Driver Game;

    protected Scene Scene
    {
        get { return Game.Scene; }
    }

    protected SaveData Save
    {
        get { return SaveDataFile.Instance.Data; }
    }

    /// <summary>
    /// A new launch, as in a new process: the services' static events lose the listeners that
    /// earlier launches in this process added, the ad network forgets its loaded ads and
    /// IAPManager's own static constructor runs again, so that it makes and wires its controller
    /// as on a first use; then the game starts and runs until its first shop is open.
    /// </summary>
    protected Driver Launch(string dataDir = null, string segmentFile = null, bool online = true)
    {
        const BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        // IAPManager first: its static constructor, run on first use, subscribes a controller of its own.
        foreach (var type in new[] { typeof(IAPManager), typeof(GoogleIABManager), typeof(ADManager), typeof(CZShareMonoBehaviour) })
        {
            foreach (var field in type.GetFields(statics).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                field.SetValue(null, null);
            }
        }
        typeof(ADManager).GetField("_loaded", statics).SetValue(null, new bool[2]);
        // Reflection runs a static constructor only once, so IAPManager's is called as plain code.
        var cctor = new DynamicMethod("IAPManagerStatic", null, Type.EmptyTypes, typeof(IAPManager), true);
        ILGenerator il = cctor.GetILGenerator();
        il.Emit(OpCodes.Call, typeof(IAPManager).TypeInitializer);
        il.Emit(OpCodes.Ret);
        cctor.Invoke(null, null);
        Game = new Driver(dataDir, segmentFile);
        Game.Net(online);
        Game.Wait(3f);
        return Game;
    }

    /// <summary>Plays the shop's selected hero and, on the very first attempt, takes the swipe control.</summary>
    protected void StartRound()
    {
        Game.Click("Shop/ShopUI", "PlayButtonPressed");
        Game.Wait(1f);
        if (Game.Find("Screens/SelectControlScreen").activeInHierarchy)
        {
            Game.Click("Screens/SelectControlScreen", "OnSelectControl", "0");
        }
        Game.Wait(0.5f);
    }

    /// <summary>The texts of the active Text components under the object at path.</summary>
    protected string Texts(string path)
    {
        return string.Join(" | ", Game.Find(path).GetComponentsInChildren<Text>().Where(t => t.enabled).Select(t => t.text));
    }

    protected bool IsOpen(string path)
    {
        return Game.Find(path).activeInHierarchy;
    }

    /// <summary>The save as the game wrote it to its file.</summary>
    protected static SaveData SavedFile()
    {
        return MainSerializator.Deserialize<SaveData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData.xml")));
    }

    /// <summary>What the game and the stand-ins print while steps run.</summary>
    protected static string Output(Action steps)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            steps();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public void Dispose()
    {
        GoogleIAB.PaidForTests = false;
        EngineHost.Reset();
    }
}
