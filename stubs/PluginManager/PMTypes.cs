// Stand-in for the plug-in manager's shared types: the ad-provider contract IProvider (the members PluginManager drives), the ad delegates, PMGameState, LeaderboardTimeScope.
using UnityEngine;

public delegate void AdAction();
public delegate void AdActionString(string value);
public delegate void AdActionDoubleString(string value1, string value2);
public delegate void AdActionInt(int value);

public enum PMGameState
{
    gameplay,
    main_menu
}

public enum LeaderboardTimeScope
{
    all
}

public interface IProvider
{
    event AdAction EndOfAdEvent;
    event AdAction AdFailEvent;
    event AdActionString InterstitialDisplayEvent;
    event AdActionString InterstitialClickedEvent;
    event AdActionInt VideoWatchedWithSuccessEvent;
    event AdAction FailWhileWathchingVideoEvent;
    event AdAction VideoWatchingCaneceledEvent;

    void Initialize(Transform parent, string[] ids);
    bool ShowAd(string variant);
    void CacheInterstitial(string variant);
    bool IsInterstitialCached();
    bool IsVideoAvailable();
    void CacheVideo(string variant);
    void ShowVideoForCoin(string variant);
}
