using System;
using System.IO;

/// <summary>
/// Starts the game without Unity: builds the scene, runs frames and reads commands one a line
/// from SCRIPT or standard input.
/// Usage: dotnet run --project example -- [--data DIR] [--segment FILE] [SCRIPT]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        string segment = null;
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data")
            {
                data = args[++i];
            }
            else if (args[i] == "--segment")
            {
                segment = args[++i];
            }
            else
            {
                script = args[i];
            }
        }
        var driver = new Driver(data, segment);
        var input = script == null ? Console.In : new StreamReader(script);
        string line;
        while ((line = input.ReadLine()) != null && driver.Run(line))
        {
        }
        if (driver.Quit)
        {
            Console.WriteLine("The game quit.");
        }
        return 0;
    }
}
