// Stand-in for the publisher's BELNEREN ("infoc") analytics bridge: each event is written by AnalyticsLog.
using System.Collections.Generic;

public static class BELNERENProvider
{
    public static void InitBELNEREN()
    {
        AnalyticsLog.Write("BELNEREN", "init", null);
    }

    public static void SendEvent(string category, Dictionary<string, string> parameters)
    {
        AnalyticsLog.Write("BELNEREN", category, parameters);
    }
}
