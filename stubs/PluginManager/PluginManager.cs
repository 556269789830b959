// Stand-in for the publisher's plug-in manager (static class PluginManager): ads, billing, sign-in, remote config, notifications, share, popups.
// Stand-in only: the host calls PluginManager.Init() after building the Main scene (it finds the IProvider and AndroidEtceteraProvider there,
// initialises them and raises PluginManagerIsReadyEvent); tests may call Reset() before a fresh scene and SimulatePurchaseSuccessForTest(sku).
// Parameters come from the key=value file named by REMOTE_CONFIG (none: every value empty). Billing answers unpaid, sign-in refuses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public static class PluginManager
{
    public static event Action PluginManagerIsReadyEvent;
    public static event Action EnableAllTouchesEvent;
    public static event Action DisableAllTouchesEvent;
    public static event Action<string, bool> PurchaseInappSucesfullEvent;
    public static event Action<string> PurchaseInappFailEvent;
    public static event Action RestoreInappsFailEvent;
    public static event Action RestoreInappsSuccessfullEvent;
    public static event Action InitInappsSuccessfullEvent;
    public static event Action InitInappsFailEvent;
    public static event AdActionInt VideoWatchedWithSuccessEvent;
    public static event Action FailWhileWathchingVideoEvent;
    public static event Action VideoWatchingCancelledEvent;
    public static event Action<string> InterstitialDisplayedEvent;
    public static event Action<string> InterstitialClickedEvent;
    public static event Action LoginInGCSuccessfullEvent;
    public static event Action LoginInGCFailEvent;
    public static event Action LoggedOutGC;

    public static readonly List<string> Records = new List<string>();

    public static bool IsPluginManagerReady { get; private set; }

    static Dictionary<string, string> parameters;
    static IProvider ads;
    static MonoBehaviour etcetera;
    static PMRunner runner;
    static PMGameState gameState = PMGameState.main_menu;
    static bool adsBlocked;
    static bool adsBlockedByInapp;

    public static void Init()
    {
        AdMobAndroid.Reset();
        EtceteraAndroid.Reset();
        ads = null;
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (ads == null && behaviour is IProvider)
            {
                ads = (IProvider)behaviour;
            }
        }
        if (ads != null)
        {
            ads.Initialize(null, new string[] { "admob-banner", "admob-interstitial", "admob-rewarded" });
            ads.EndOfAdEvent += EnableTouches;
            ads.AdFailEvent += EnableTouches;
            ads.InterstitialDisplayEvent += tag => InterstitialDisplayedEvent?.Invoke(tag);
            ads.InterstitialClickedEvent += tag => InterstitialClickedEvent?.Invoke(tag);
            ads.VideoWatchedWithSuccessEvent += points => { EnableTouches(); VideoWatchedWithSuccessEvent?.Invoke(points); };
            ads.FailWhileWathchingVideoEvent += () => { EnableTouches(); FailWhileWathchingVideoEvent?.Invoke(); };
            ads.VideoWatchingCaneceledEvent += () => { EnableTouches(); VideoWatchingCancelledEvent?.Invoke(); };
        }
        Type etceteraType = Type.GetType("AndroidEtceteraProvider, Assembly-CSharp");
        etcetera = etceteraType == null ? null : UnityEngine.Object.FindObjectOfType(etceteraType) as MonoBehaviour;
        if (etcetera != null)
        {
            etceteraType.GetMethod("Initialize", Type.EmptyTypes).Invoke(etcetera, null);
        }
        if (!IsPluginManagerReady)
        {
            IsPluginManagerReady = true;
            PluginManagerIsReadyEvent?.Invoke();
        }
    }

    public static void Reset()
    {
        PluginManagerIsReadyEvent = null;
        EnableAllTouchesEvent = DisableAllTouchesEvent = null;
        PurchaseInappSucesfullEvent = null;
        PurchaseInappFailEvent = null;
        RestoreInappsFailEvent = RestoreInappsSuccessfullEvent = InitInappsSuccessfullEvent = InitInappsFailEvent = null;
        VideoWatchedWithSuccessEvent = null;
        FailWhileWathchingVideoEvent = VideoWatchingCancelledEvent = null;
        InterstitialDisplayedEvent = InterstitialClickedEvent = null;
        LoginInGCSuccessfullEvent = LoginInGCFailEvent = LoggedOutGC = null;
        Records.Clear();
        IsPluginManagerReady = false;
        parameters = null;
        ads = null;
        etcetera = null;
        gameState = PMGameState.main_menu;
        adsBlocked = adsBlockedByInapp = false;
    }

    public static void SimulatePurchaseSuccessForTest(string sku)
    {
        Record("purchase " + sku + " (test)");
        PurchaseInappSucesfullEvent?.Invoke(sku, false);
    }

    // Parameters

    public static string GetRemoteParameter(string key)
    {
        return GetParameter(key);
    }

    public static string GetLocalParameter(string key)
    {
        return GetParameter(key);
    }

    static string GetParameter(string key)
    {
        if (parameters == null)
        {
            parameters = new Dictionary<string, string>();
            string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG");
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !line.TrimStart().StartsWith("#"))
                    {
                        parameters[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }
        string value;
        return parameters.TryGetValue(key, out value) ? value : string.Empty;
    }

    public static bool IsInReview()
    {
        return false;
    }

    public static void SetGameState(PMGameState state)
    {
        gameState = state;
    }

    public static PMGameState GetGameState()
    {
        return gameState;
    }

    // Ads, through the scene's IProvider

    public static void BlockAllAds()
    {
        adsBlocked = true;
    }

    public static void UnlockAllAds()
    {
        adsBlocked = false;
    }

    public static void BlockAdsAfterBuyingInapp()
    {
        adsBlockedByInapp = true;
    }

    public static bool IsAnyVideoAdAvaileable(string variant)
    {
        if (ads == null)
        {
            return false;
        }
        if (!ads.IsVideoAvailable())
        {
            ads.CacheVideo(variant);
        }
        return ads.IsVideoAvailable();
    }

    public static void ShowVideoForCoin(string variant, bool rewarded)
    {
        if (adsBlocked || !IsAnyVideoAdAvaileable(variant))
        {
            Later(() => FailWhileWathchingVideoEvent?.Invoke());
            return;
        }
        DisableAllTouchesEvent?.Invoke();
        ads.ShowVideoForCoin(variant);
    }

    public static void CacheAdWithVariant(string variant)
    {
        if (ads != null && !ads.IsInterstitialCached())
        {
            ads.CacheInterstitial(variant);
        }
    }

    public static void ShowCachedAdWithVariant(string variant)
    {
        if (ads == null || adsBlocked || adsBlockedByInapp || !ads.IsInterstitialCached())
        {
            return;
        }
        DisableAllTouchesEvent?.Invoke();
        ads.ShowAd(variant);
    }

    static void EnableTouches()
    {
        EnableAllTouchesEvent?.Invoke();
    }

    // Popups, through the scene's AndroidEtceteraProvider

    public static void ShowPopup(string title, string message, string button)
    {
        if (etcetera != null)
        {
            etcetera.GetType().GetMethod("ShowPopup").Invoke(etcetera, new object[] { title, message, new string[] { button } });
        }
        else
        {
            EtceteraAndroid.showAlert(title, message, button);
        }
    }

    // Billing: no store on this machine, nothing is ever paid

    public static void InitInapps(string[] productIds)
    {
        Debug.Log("[PM] billing: no store, " + productIds.Length + " products without details");
        Later(() => InitInappsFailEvent?.Invoke());
    }

    public static string GetInappFormattedPrice(string productId)
    {
        return string.Empty;
    }

    public static void BuyInapp(string productId, string source, string itemName)
    {
        Record("buy " + productId + " (" + itemName + ", " + source + "): not paid");
        Later(() => PurchaseInappFailEvent?.Invoke(productId));
    }

    public static void RestoreInapps()
    {
        Record("restore: nothing to restore");
        Later(() => RestoreInappsSuccessfullEvent?.Invoke());
    }

    // Sign-in: refused

    public static bool GameCenterIsSignedIn()
    {
        return false;
    }

    public static void GameCenterLogIn()
    {
        Record("sign-in refused");
        Later(() => LoginInGCFailEvent?.Invoke());
    }

    public static void GameCenterLogOut()
    {
        Record("sign-out: not signed in");
    }

    public static void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope scope)
    {
        Record("leaderboard " + leaderboardId + " " + scope);
    }

    public static void ReportScore(int score, string leaderboardId)
    {
        Record("score " + leaderboardId + " " + score);
    }

    public static void ShowAchievements()
    {
        Record("achievements");
    }

    // Notifications, share, device

    public static void RegisterPush()
    {
        Record("push registered");
    }

    public static void ClearGameNotifications()
    {
        Record("notifications cleared");
    }

    public static void ScheduleGameNotification(string message, DateTime when)
    {
        Record("notification " + when.ToString("u", CultureInfo.InvariantCulture) + " " + message);
    }

    public static string GetAppLink()
    {
        string appId = GetLocalParameter("appId");
        return "https://play.google.com/store/apps/details?id=" + (appId.Length > 0 ? appId : Application.identifier);
    }

    public static void OpenSharePanel(string[] items)
    {
        Record("share " + string.Join(" | ", items));
    }

    public static string GetDeviceLocalization()
    {
        return RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }

    public static string GetDeviceTypeString()
    {
        return RuntimeInformation.OSDescription;
    }

    static void Record(string entry)
    {
        Records.Add(entry);
        Debug.Log("[PM] " + entry);
    }

    // The store's and sign-in's answers come back on the next frame, as native callbacks do.
    static void Later(Action action)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("PluginManager");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<PMRunner>();
        }
        runner.queue.Add(action);
    }
}

class PMRunner : MonoBehaviour
{
    public readonly List<Action> queue = new List<Action>();

    void Update()
    {
        Action[] due = queue.ToArray();
        queue.Clear();
        foreach (Action action in due)
        {
            action();
        }
    }
}
