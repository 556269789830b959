// Stand-in for GameAnalytics' enums GAProgressionStatus and GAResourceFlowType, global here since src names them without a using.
public enum GAProgressionStatus
{
    Start,
    Complete,
    Fail
}

public enum GAResourceFlowType
{
    Source,
    Sink
}
