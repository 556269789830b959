// Stand-in for the Exponea analytics SDK (namespace ZenroraExponeaLib): each tracked event is written by AnalyticsLog.
using System.Collections.Generic;

namespace ZenroraExponeaLib
{
    public static class Exponea
    {
        public static void TrackEvent(string eventName, Dictionary<string, object> properties)
        {
            AnalyticsLog.Write("Exponea", eventName, properties);
        }
    }
}
