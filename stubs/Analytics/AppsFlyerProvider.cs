// Stand-in for the plug-in manager's AppsFlyer attribution wrapper: each event is written by AnalyticsLog.
using System.Collections.Generic;

public static class AppsFlyerProvider
{
    public static void LogEvent(string eventName, Dictionary<string, string> values)
    {
        AnalyticsLog.Write("AppsFlyer", eventName, values);
    }

    public static void LogEvent(string eventName, string value)
    {
        AnalyticsLog.Write("AppsFlyer", eventName, string.IsNullOrEmpty(value) ? null : new Dictionary<string, string> { { "value", value } });
    }

    public static void TrackTutorial(bool completed, string description)
    {
        AnalyticsLog.Write("AppsFlyer", "tutorial", new Dictionary<string, object> { { "completed", completed }, { "description", description } });
    }
}
