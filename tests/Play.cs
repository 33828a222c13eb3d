using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as example/ does, in a fresh save folder, and plays it with typed commands.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter console = new StringWriter();

    protected Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Directory.SetCurrentDirectory(folder);
        Console.SetOut(console);
        Host.Reset();
        Advertisement.result = ShowResult.Finished;
        Commands.Start();
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Runs the commands and returns what the last one printed.
    /// </summary>
    protected string Do(params string[] commands)
    {
        return commands.Aggregate("", (_, c) => Commands.Run(c));
    }

    protected static string Screen { get { return Commands.Show(); } }
    protected static int Count(Resource.Type type) { return GameController.self.playerResource[type]; }

    /// <summary>
    /// The tap on a cell's centre, wherever the camera is: 20 pixels a world unit, 2 units a cell.
    /// </summary>
    protected static string Tap(int x, int y)
    {
        Vector3 camera = UnityEngine.Object.FindObjectsOfType<Camera>()[0].transform.position;
        return "tap " + (500 + 20 * (2 * x - camera.x)) + " " + (400 + 20 * (2 * y - camera.z));
    }

    /// <summary>
    /// Buys a building from the shop and places it once the camera has settled.
    /// </summary>
    protected void Build(string tab, string name, int x, int y)
    {
        Do("click Shop", "click Tab" + tab, "click " + name, "click Build", "wait 1");
        Do(Tap(x, y), "click Commit");
    }

    protected static BuildingInstance At(int x, int y)
    {
        return UnityEngine.Object.FindObjectsOfType<BuildingInstance>().SingleOrDefault(b => b.position.Equals(new GridCell(x, y)));
    }
}
