using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what Unity and a player do around the game: sets up the host, builds the scene, runs
/// frames, and feeds touches, keys and button presses. The program and the tests both drive the
/// game through it.
/// </summary>
public class Driver
{
    public const float FrameTime = 1f / 30f;
    public const int ScreenWidth = 1280;
    public const int ScreenHeight = 720;

    public Scene Scene { get; private set; }

    /// <summary>
    /// Builds the World scene, or the segment-editing scene when segmentFile is given, with the
    /// save files in dataDir (a new folder when null).
    /// </summary>
    public Driver(string dataDir = null, string segmentFile = null)
    {
        EngineHost.Reset();
        Messenger.Cleanup();
        GameEditorController.TypeWorld = GameEditorController.TypeWorldForLoadSegments.Generated;
        EngineHost.SetScreenSize(ScreenWidth, ScreenHeight);
        EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineHost.PersistentDataPath = dataDir ?? Path.Combine(Path.GetTempPath(), "runner-" + Guid.NewGuid().ToString("N"));
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.LevelLoader = level => Scene = Scene.BuildWorld();
        Scene = segmentFile == null ? Scene.BuildWorld() : Scene.BuildSegmentEditor(segmentFile);
    }

    public bool Quit
    {
        get { return EngineHost.QuitRequested; }
    }

    public void Frame(params Touch[] touches)
    {
        EngineHost.SetTouches(touches);
        EngineHost.Step(FrameTime);
    }

    public void Wait(float seconds)
    {
        for (float t = 0f; t < seconds && !Quit; t += FrameTime)
        {
            Frame();
        }
    }

    public void Tap(float x, float y)
    {
        Frame(Finger(TouchPhase.Began, x, y));
        Frame(Finger(TouchPhase.Ended, x, y));
    }

    /// <summary>A quick stroke: down, one move, up.</summary>
    public void Swipe(float x1, float y1, float x2, float y2)
    {
        Stroke(x1, y1, x2, y2, 1);
    }

    /// <summary>A slow stroke over half a second.</summary>
    public void Drag(float x1, float y1, float x2, float y2)
    {
        Stroke(x1, y1, x2, y2, 15);
    }

    private void Stroke(float x1, float y1, float x2, float y2, int moves)
    {
        Frame(Finger(TouchPhase.Began, x1, y1));
        for (int i = 1; i <= moves; i++)
        {
            float k = (float)i / moves;
            Frame(Finger(TouchPhase.Moved, x1 + (x2 - x1) * k, y1 + (y2 - y1) * k));
        }
        Frame(Finger(TouchPhase.Ended, x2, y2));
    }

    private static Touch Finger(TouchPhase phase, float x, float y)
    {
        return new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) };
    }

    public void Key(KeyCode key)
    {
        EngineHost.PressKey(key);
        Frame();
    }

    public void Focus(bool focus)
    {
        EngineHost.SendApplicationFocus(focus);
        Frame();
    }

    public void Net(bool online)
    {
        EngineHost.InternetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    /// <summary>
    /// A UI button: calls the public method of that name on the component of the object at path
    /// that has it, then runs a frame. arg is a number, true/false, an object path or a word.
    /// </summary>
    public object Click(string path, string method, string arg = null)
    {
        var go = Find(path);
        foreach (var component in go.GetComponents<Component>())
        {
            // Parameters after the first, and the first when no arg is given, take their defaults.
            var info = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Count(p => !p.HasDefaultValue) <= (arg == null ? 0 : 1)
                    && (arg == null || m.GetParameters().Length > 0));
            if (info == null)
            {
                continue;
            }
            var args = info.GetParameters().Select((p, i) => i == 0 && arg != null ? Argument(p, arg) : p.DefaultValue).ToArray();
            var result = info.Invoke(component, args);
            Frame();
            return result;
        }
        throw new MissingMethodException(path, method);
    }

    private object Argument(ParameterInfo parameter, string arg)
    {
        var type = parameter.ParameterType;
        if (type == typeof(GameObject))
        {
            return Find(arg);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(arg).GetComponent(type);
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, arg, true);
        }
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The object at a path of names from a root object down, joined by '/'.</summary>
    public GameObject Find(string path)
    {
        var go = EngineHost.Find(path);
        if (go == null)
        {
            throw new ArgumentException("No object at " + path);
        }
        return go;
    }

    /// <summary>
    /// The open screens and the text of every active Text under them, then the saved progress.
    /// </summary>
    public string Show()
    {
        var lines = new System.Collections.Generic.List<string>();
        foreach (var screen in EngineHost.ActiveComponents<MonoBehaviour>().Where(c => c is GameScreen || c is global::Shop.Shop || c is GravityLottery))
        {
            var texts = screen.GetComponentsInChildren<Text>().Where(t => t.enabled).Select(t => t.text);
            lines.Add("screen " + screen.name + ": " + string.Join(" | ", texts));
        }
        var data = SaveDataFile.Instance.Data;
        lines.Add(string.Format("coins {0}, best {1}, quick starts {2}, bought heroes {3}, current hero {4}, control {5}, quality {6}",
            data.Coins, data.BestDistance, data.CountQuickStart, data.CountBoughtHeroes, data.CurrentHero, data.ControlType, data.Quality));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>Runs one script command; false when the script should end.</summary>
    public bool Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return !Quit;
        }
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "wait": Wait(number(1)); break;
            case "tap": Tap(number(1), number(2)); break;
            case "swipe": Swipe(number(1), number(2), number(3), number(4)); break;
            case "drag": Drag(number(1), number(2), number(3), number(4)); break;
            case "click": Click(words[1], words[2], words.Length > 3 ? words[3] : null); break;
            case "key": Key(KeyCode.Escape); break;
            case "focus": Focus(words[1] == "on"); break;
            case "net": Net(words[1] == "on"); break;
            case "show": Console.WriteLine(Show()); break;
            case "quit": return false;
            default: throw new ArgumentException("Unknown command: " + line);
        }
        return !Quit;
    }
}
