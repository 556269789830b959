// Shared by the analytics stand-ins: one line "[analytics] <sdk> <event> k=v ..." printed and appended to events.log in GAME_DATA_DIR.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

static class AnalyticsLog
{
    internal static void Write(string sdk, string eventName, IDictionary values)
    {
        StringBuilder line = new StringBuilder("[analytics] ").Append(sdk).Append(' ').Append(eventName);
        if (values != null)
        {
            foreach (DictionaryEntry entry in values)
            {
                string value = Convert.ToString(entry.Value, CultureInfo.InvariantCulture) ?? "";
                line.Append(' ').Append(entry.Key).Append('=').Append(value.Contains(' ') ? "\"" + value + "\"" : value);
            }
        }
        Debug.Log(line.ToString());
        Directory.CreateDirectory(Application.persistentDataPath);
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "events.log"), line + Environment.NewLine);
    }
}
