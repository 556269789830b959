// Stand-in for Prime31's AdMob Android plug-in (AdMobAndroid, AdMobAndroidManager): an ad network that always fills; each request loads at once,
// a shown interstitial presents and is dismissed, a shown rewarded video rewards the user and then closes, all raised through the manager's events.
using System;
using UnityEngine;

public static class AdMobAndroidManager
{
    public static event Action<string> failedToReceiveAdEvent;
    public static event Action receivedAdEvent;
    public static event Action interstitialReceivedAdEvent;
    public static event Action<string> interstitialFailedToReceiveAdEvent;
    public static event Action interstitialPresentingScreenEvent;
    public static event Action interstitialDismissingScreenEvent;
    public static event Action interstitialLeavingApplicationEvent;
    public static event Action rewardBasedAdReceivedEvent;
    public static event Action<string> rewardBasedAdFailedEvent;
    public static event Action<string, float> rewardBasedAdRewardedUserEvent;
    public static event Action rewardBasedAdDidClosedEvent;

    internal static void Reset()
    {
        failedToReceiveAdEvent = interstitialFailedToReceiveAdEvent = rewardBasedAdFailedEvent = null;
        receivedAdEvent = interstitialReceivedAdEvent = interstitialPresentingScreenEvent = null;
        interstitialDismissingScreenEvent = interstitialLeavingApplicationEvent = null;
        rewardBasedAdReceivedEvent = rewardBasedAdDidClosedEvent = null;
        rewardBasedAdRewardedUserEvent = null;
    }

    internal static void InterstitialReceived() => interstitialReceivedAdEvent?.Invoke();

    internal static void InterstitialShown()
    {
        interstitialPresentingScreenEvent?.Invoke();
        interstitialDismissingScreenEvent?.Invoke();
    }

    internal static void RewardBasedAdReceived() => rewardBasedAdReceivedEvent?.Invoke();

    internal static void RewardBasedAdFailed(string error) => rewardBasedAdFailedEvent?.Invoke(error);

    internal static void RewardBasedAdWatched(string rewardType, float amount)
    {
        rewardBasedAdRewardedUserEvent?.Invoke(rewardType, amount);
        rewardBasedAdDidClosedEvent?.Invoke();
    }
}

public static class AdMobAndroid
{
    static string loadedInterstitialId;
    static string loadedRewardedId;
    static string[] testDevices = new string[0];

    internal static void Reset()
    {
        loadedInterstitialId = loadedRewardedId = null;
        AdMobAndroidManager.Reset();
    }

    public static void setTestDevices(string[] devices)
    {
        // In this stub the device IDs only decide whether the log line says "(test ad)", and any
        // non-empty list counts. In AdMob itself, test ads go only to the devices whose IDs are
        // listed.
        testDevices = devices;
    }

    public static void destroyBanner()
    {
    }

    public static void requestInterstitial(string adUnitId)
    {
        loadedInterstitialId = adUnitId;
        AdMobAndroidManager.InterstitialReceived();
    }

    public static bool isInterstitialReady()
    {
        return loadedInterstitialId != null;
    }

    public static void displayInterstitial()
    {
        if (loadedInterstitialId == null)
        {
            return;
        }
        Debug.Log("[ads] AdMob interstitial " + loadedInterstitialId + " shown" + (testDevices.Length > 0 ? " (test ad)" : ""));
        loadedInterstitialId = null;
        AdMobAndroidManager.InterstitialShown();
    }

    public static void requestRewardBasedAd(string adUnitId)
    {
        loadedRewardedId = adUnitId;
        AdMobAndroidManager.RewardBasedAdReceived();
    }

    public static void showRewardBasedAd()
    {
        if (loadedRewardedId == null)
        {
            AdMobAndroidManager.RewardBasedAdFailed("no rewarded video loaded");
            return;
        }
        Debug.Log("[ads] AdMob rewarded video " + loadedRewardedId + " watched" + (testDevices.Length > 0 ? " (test ad)" : ""));
        loadedRewardedId = null;
        // The reward is always "coins" with amount 1, whatever the ad unit. In AdMob, the reward
        // type and amount come from the ad unit's settings in the AdMob console.
        AdMobAndroidManager.RewardBasedAdWatched("coins", 1f);
    }
}
