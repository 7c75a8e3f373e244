// Test helper: runs the game as the player does, in a save folder of the test's own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public GameObject Root { get; private set; }

    /// <summary>A new save folder (a first launch); boot = load the scene and run until the title shows.</summary>
    public Play(bool boot = true, int seed = 1)
    {
        Directory.CreateDirectory(m_Folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_Folder);
        PlayerLoop.Reset();
        UnityEngine.Random.InitState(seed);
        if (boot) Boot();
    }

    /// <summary>Loads the scene again with the same save folder, as a restart of the game does.</summary>
    public void Boot()
    {
        PlayerLoop.Reset();
        Root = Scene.Load();
        Run(2);
    }

    public void Run(float seconds) { PlayerLoop.Run(seconds); }

    public string Screen { get { return ScreenPrinter.Show(Root); } }

    /// <summary>Runs a player command; fails the test when the command can't be done.</summary>
    public void Do(string command)
    {
        Assert.Null(Commands.Run(command, Root, s => Run((float)s)));
    }

    /// <summary>Fails when a message or coroutine of the game threw (Unity would only log it).</summary>
    public void NoErrors() { Assert.Empty(PlayerLoop.Exceptions); }

    public void Dispose()
    {
        PlayerLoop.Reset();
        try { Directory.Delete(m_Folder, true); } catch (IOException) { }
    }
}
