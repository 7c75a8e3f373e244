// Host stand-in: the console program that plays the part of the Unity player. It builds what the game's
// first scene holds (the UI root and the Fighting object), runs frames at about 30 a second of wall-clock
// time, takes commands on standard input and prints the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    const float FrameSeconds = 1f / 30f;
    static readonly Stopwatch s_Clock = Stopwatch.StartNew();
    static double s_LastFrame;

    public static int Main(string[] args)
    {
        var root = Scene.Load();
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        RunFor(1.5);
        Console.WriteLine(ScreenPrinter.Show(root));
        while (!Application.quitRequested)
        {
            if (!lines.TryTake(out var line, 30))
            {
                if (lines.IsCompleted) break;
                RunFor(0);
                continue;
            }
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string error = Commands.Run(line, root, RunFor);
            if (error == "quit") break;
            if (error != null) Console.WriteLine("! " + error);
            Console.WriteLine(ScreenPrinter.Show(root));
        }
        PlayerLoop.Quit();
        return 0;
    }

    /// <summary>Runs frames in real time for the given seconds (at least the frames that are due now).</summary>
    static void RunFor(double seconds)
    {
        double end = s_Clock.Elapsed.TotalSeconds + seconds;
        do
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            double wait = s_LastFrame + FrameSeconds - now;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            now = s_Clock.Elapsed.TotalSeconds;
            PlayerLoop.Frame((float)Math.Min(now - s_LastFrame, 0.1));
            s_LastFrame = now;
        } while (s_Clock.Elapsed.TotalSeconds < end);
    }
}
