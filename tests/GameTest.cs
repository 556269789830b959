using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Builds the game's scenes the way the start does, in a fresh GAME_DATA_DIR, and drives it with the start's commands.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A unique folder per test instance, so no test sees another's saved data.
    /// </summary>
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    // developmentBuild: the start is a development build, whose debug tools the settings board opens.
    protected GameTest(string remoteConfig = null, bool developmentBuild = false)
    {
        // Setting null removes the variable. It must be set before the Start call below.
        Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", developmentBuild ? "1" : null);
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        string config = null;
        // REMOTE_CONFIG names a file only when a config was given; otherwise it is removed.
        if (remoteConfig != null) File.WriteAllText(config = Path.Combine(dataDir, "remote.txt"), remoteConfig);
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", config);
        Start();
    }

    // A new run of the program on the same data folder: the game's static subscribers and the translator's loaded
    // language go with the old process.
    protected void Start()
    {
        Engine.Reset();
        // Clears every writable static delegate field. Open generic types are skipped because
        // their static fields cannot be set.
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !type.IsGenericTypeDefinition) field.SetValue(null, null);
        // Resetting the private flag makes the translator load its language again.
        typeof(Translator).GetField("initiated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Scenes.Start();
        // One frame so the new scenes run their start.
        Engine.Run(1);
    }

    // Runs the typed commands, each followed by the frames it asks for.
    protected static void Cmd(params string[] lines)
    {
        // Commands.Run returns how many frames to run after the command.
        foreach (string line in lines) Engine.Run(Commands.Run(line));
    }

    // Pages through the prelude video tutorial of the first start to level select.
    protected static void LeaveFirstStartTutorial()
    {
        Cmd("wait 1", "press Next", "wait 1", "press Next", "wait 1");
    }

    protected static string Screen => Commands.ScreenText();

    protected static BoardManager.Board Board => BoardManager.Instance.currentBoard;

    /// <summary>
    /// "" until the game has logged an event.
    /// </summary>
    protected string EventsLog => File.Exists(Path.Combine(dataDir, "events.log")) ? File.ReadAllText(Path.Combine(dataDir, "events.log")) : "";

    public void Dispose()
    {
        Engine.Reset();
        // Only IOException is ignored, so a folder still in use does not fail the test.
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
