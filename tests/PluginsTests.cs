using UnityEngine;
using Xunit;

public class PluginsTests
{
    [Fact]
    public void RewardedVideoPlaysThroughTheAdMobProvider()
    {
        Engine.Reset();
        PluginManager.Reset();
        new GameObject("AdMob").AddComponent<IOSAdMobProvider>();
        new GameObject("Etcetera").AddComponent<AndroidEtceteraProvider>();
        PluginManager.Init();
        int rewarded = -1;
        PluginManager.VideoWatchedWithSuccessEvent += p => rewarded = p;

        Assert.True(PluginManager.IsAnyVideoAdAvaileable("GAME"));
        PluginManager.ShowVideoForCoin("GAME", true);
        Engine.Step();

        Assert.Equal(1, rewarded);
        Assert.False(IOSAdMobProvider.Instance.IsVideoAvailable());
    }
}
