/*
 * Turns one typed line into a game action and tells the frame loop how long to run before taking
 * the next line. Run wraps Execute so a failing command is only logged. Execute splits off the
 * command word, dispatches it, and returns a delay in seconds, where zero means take the next line
 * at once. Press and ScreenText search every Button or Text in the scene.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The typed commands of the start; tests call them the same way.
public static class Commands
{
    // Runs one command line; returns the seconds of frames to run before the next one.
    public static float Run(string line)
    {
        try
        {
            return Execute(line);
        }
        catch (Exception e)
        {
            // A command that throws is logged and given a zero delay, so the next line still runs.
            Debug.LogException(e);
            return 0;
        }
    }

    static float Execute(string line)
    {
        // Splitting into at most two pieces keeps the spaces inside the argument, so "press Play
        // Button" passes "Play Button" whole.
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing and cost no frames.
        if (parts.Length == 0 || parts[0].StartsWith("#")) return 0;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "tap": Engine.Tap(new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0)); return 2 * Engine.FrameTime;
            case "back": Engine.PressKey(KeyCode.Escape); return 2 * Engine.FrameTime;
            case "press": Console.WriteLine(Press(arg) ? "pressed " + arg : "no active button " + arg); return Engine.FrameTime;
            // Parsing uses the invariant culture, so "wait 1.5" means one and a half seconds
            // whatever the machine's locale.
            case "wait": return float.Parse(arg, CultureInfo.InvariantCulture);
            case "background": Engine.ApplicationPause(true); return 0;
            case "foreground": Engine.ApplicationPause(false); return 0;
            case "dialog": EtceteraAndroid.AnswerDialog(arg); return Engine.FrameTime;
            case "screen": Console.Write(ScreenText()); return 0;
            case "quit": Application.Quit(); return 0;
        }
        Console.WriteLine("unknown command: " + parts[0]);
        return 0;
    }

    public static bool Press(string name)
    {
        // The first button with exactly this name whose Press reports success counts; a matching
        // button that refuses is passed over.
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (b.name == name && b.Press()) return true;
        }
        return false;
    }

    public static string ScreenText()
    {
        var sb = new StringBuilder();
        sb.AppendLine("board: " + (BoardManager.Instance ? BoardManager.Instance.currentBoard.ToString() : "none"));
        // Only texts that are active, enabled, non-empty and not scaled to zero are listed.
        // Newlines become " | " so each text stays on one output line.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.gameObject.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text) && t.transform.lossyScale.sqrMagnitude > 0) // nothing is drawn at scale 0
                sb.AppendLine("  text " + t.name + ": " + t.text.Replace("\n", " | "));
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
            if (b.Pressable)
                sb.AppendLine("  button " + b.name);
        return sb.ToString();
    }
}
