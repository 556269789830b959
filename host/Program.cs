using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// The start: does the engine's part. Builds the scenes, runs the frame loop at 60 frames a second in real time,
// and takes the typed commands from standard input (see README).
public static class Program
{
    public static int Main()
    {
        Scenes.Start();
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        var clock = Stopwatch.StartNew();
        long frames = 0;
        double waitUntil = 0;
        while (!Engine.QuitRequested)
        {
            if (frames * Engine.FrameTime >= waitUntil - 1e-6)
            {
                if (lines.TryTake(out string line))
                {
                    float seconds = Commands.Run(line);
                    if (seconds > 0) waitUntil = frames * Engine.FrameTime + seconds;
                    continue;
                }
                if (lines.IsCompleted) break;
            }
            Engine.Step();
            frames++;
            double ahead = frames * Engine.FrameTime - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
        return 0;
    }
}
