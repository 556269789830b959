/*
 * Wraps the AdMob plugin's banner, interstitial and rewarded-video calls behind IProvider and
 * turns plugin callbacks into this component's own events. Initialize must run first: it stores
 * the three ad unit ids, subscribes handlers to AdMobAndroidManager, sets the static Instance and
 * raises AndroidAdMobReadyEvent. Show and cache requests go out to AdMobAndroid, and results come
 * back through those handlers, which update shared flags (hasCachedInterestitial,
 * whileCachingInterstitial, isVideoCached, videoShowed, hasReward and the banner flags). Most
 * handlers raise their event one frame-end later through small coroutines, so the GameObject must
 * stay active for them to run.
 */
using System;
using System.Collections;
using PM.Utils;
using UnityEngine;

public class IOSAdMobProvider : MonoBehaviour, IProvider 
{
  /// <summary>
  /// Assigned near the end of Initialize, so it is null until initialization completes; being
  /// static, the most recently initialized instance replaces any earlier one.
  /// </summary>
  public static IOSAdMobProvider Instance = null;
  /// <summary>
  /// Static, and raised by every Initialize call right after Instance is set, so subscribers can
  /// already use Instance inside the handler.
  /// </summary>
  public static event AdAction AndroidAdMobReadyEvent;

  public event AdAction FalseBackFromBackgroundEvent;
  public event AdAction AdFailEvent;
  public event AdAction EndOfAdEvent;
  public event AdAction EndOfMoreGamesEvent;
  public event AdAction ShowAdEvent;
  public event AdAction ShowMoreGamesEvent;

  /// <summary>
  /// The three ids are copied from the ids array in Initialize and used by the parameterless cache
  /// and show calls.
  /// </summary>
  private string rewardedId;
  private string interstitalId;
  private string bannerId;

  private void OnFalseBackFromBackground()
  {
    if (FalseBackFromBackgroundEvent != null)
    {
      FalseBackFromBackgroundEvent();
    }
  }

  private void OnEndOfAd()
  {
    if (EndOfAdEvent != null)
    {
      EndOfAdEvent();
    }
  }

  private void OnAdFail()
  {
    if (AdFailEvent != null) {
      AdFailEvent();
    }
  }

  private void OnEndOfMoreGames()
  {
    if (EndOfMoreGamesEvent != null)
    {
      EndOfMoreGamesEvent();
    }
  }

  private void OnShowAd()
  {
    if (ShowAdEvent != null)
    {
      ShowAdEvent();
    }
  }

  private void OnShowMoreGames()
  {
    if (ShowMoreGamesEvent != null)
    {
      ShowMoreGamesEvent();
    }
  }

  /// <summary>
  /// These two are only read and written through their public properties; nothing in this class
  /// checks them before showing ads.
  /// </summary>
  private bool isProviderEnable = true;
  private bool isBannerEnable = true;

  /// <summary>
  /// BannerWasShow keeps a newly loaded banner only when isBannerShow is true and shouldHideBanner
  /// is false; isBannerViewShowed records that a banner view actually arrived.
  /// </summary>
  private bool isBannerShow = false;
  private bool isAdShowed = false;
  private bool shouldHideBanner = false;
  private bool isBannerViewShowed = false;

  public event AdAction BannerHideEvent;

  void OnBannerHide()
  {
    if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider OnBannerHide");

    if (BannerHideEvent != null)
    {
      BannerHideEvent();
    }
  }

  public event AdAction BannerIsNotShownEvent;

  void OnBannerNotShown()
  {
    if (BannerIsNotShownEvent != null)
    {
      BannerIsNotShownEvent();
    }
  }

  public event AdActionString ClickOnBannerEvent;

  void ClickOnBanner()
  {
    if (ClickOnBannerEvent != null)
    {
      ClickOnBannerEvent("AdMob");
    }
  }

  /// <summary>
  /// Handler for failedToReceiveAdEvent: clears all three banner flags so the next load starts from
  /// a neutral state, then reports BannerIsNotShownEvent.
  /// </summary>
  void ShowBannerFail(string text)
  {
    if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider ShowBannerFail");

    isBannerShow = false;
    isBannerViewShowed = false;
    shouldHideBanner = false;
    OnBannerNotShown();
  }

  /// <summary>
  /// Handler for receivedAdEvent. A pending hide (shouldHideBanner true) destroys the banner and
  /// consumes the flag; otherwise the banner is destroyed if isBannerShow is false and kept, marked
  /// as showing, if it is true.
  /// </summary>
  void BannerWasShow()
  {
    if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider BannerWasShow");

    if (!shouldHideBanner)
    {
      if (!isBannerShow)
      {
        if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider :: BannerWasShow :: DESTROY :: " + shouldHideBanner + " " + isBannerShow);
        AdMobAndroid.destroyBanner();
        isBannerViewShowed = false;
      }
      else
      {
        isBannerViewShowed = true;
      }
    }
    else
    {
      if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider :: BannerWasShow :: DESTROY :: " + shouldHideBanner + " " + isBannerShow);
      isBannerViewShowed = false;
      shouldHideBanner = false;
      AdMobAndroid.destroyBanner();
    }
  }

  /// <summary>
  /// Together these stop duplicate interstitial requests: CacheInterstitialDFP only requests when
  /// both are false, and the received and failed handlers clear the in-flight flag.
  /// </summary>
  bool hasCachedInterestitial = false;
  bool whileCachingInterstitial = false;

  public void Initialize(Transform parent, string[] ids)
  {
    if (PMLogger.DEBUG) PMLogger.Log("[PM] [AdMob] Start AdMob Initialization");

    if (parent != null)
    {
      transform.parent = parent;
    }

    // ToUpper makes the check case-insensitive, so "true" also counts; any other value registers
    // the listed test device.
    if (PluginManager.GetLocalParameter("AdMob_On").ToUpper() == "TRUE")
    {
      if (PMLogger.DEBUG) PMLogger.Log("Admob NOT FOR TEST");
    }
    else
    {
      if (PMLogger.DEBUG) PMLogger.Log("Admob TEST");
      AdMobAndroid.setTestDevices(new string[] { "6ACB081C365666D71BC63882376D3B03" });
    }

    // ids must hold at least three entries in the order banner, interstitial, rewarded; a shorter
    // array throws here before any plugin event is subscribed.
    bannerId = ids[0];
    interstitalId = ids[1];
    rewardedId = ids[2];

    AdMobAndroidManager.failedToReceiveAdEvent           += ShowBannerFail;
    AdMobAndroidManager.receivedAdEvent                  += BannerWasShow;

    // Handlers are anonymous delegates and cannot be removed, so each extra Initialize call adds
    // another copy and every callback then runs more than once.
    AdMobAndroidManager.interstitialReceivedAdEvent += delegate() {
      hasCachedInterestitial = true;
      whileCachingInterstitial = false;
      OnInterstitialCachedSuccessfulEvent("AdMob");
      if (PMLogger.DEBUG) PMLogger.Log("ADMOB::interstitialReceivedAdEvent");
    };

    AdMobAndroidManager.interstitialFailedToReceiveAdEvent += delegate(string text) {
      hasCachedInterestitial = false;
      whileCachingInterstitial = false;
      if (PMLogger.DEBUG) PMLogger.Log("ADMOB::interstitialFailedToReceiveAdEvent with text=" + text);
      OnInterstitialCachedFailEvent("AdMob");
    };

    // A failure while videoShowed is true happened after ShowVideoForCoin and is reported as a
    // watching failure; otherwise it is a caching failure. Both paths leave isVideoCached and
    // videoShowed false.
    AdMobAndroidManager.rewardBasedAdFailedEvent += delegate(string param) {
      if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider :: rewardBasedAdFailedEvent :: " + param);
      isVideoCached = false;

      if (videoShowed) {
        videoShowed = false;
        StartCoroutine(WaitBeforeFailWatching());
      }
      else {
        videoShowed = false;
        StartCoroutine(WaitBeforeCachedFailEvent());
      }
    };

    AdMobAndroidManager.rewardBasedAdReceivedEvent += delegate() {
      if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider :: rewardBasedAdReceivedEvent");
      isVideoCached = true;
      StartCoroutine(WaitBeforeCachedSuccessEvent());
    };

    // Only records that a reward was earned; whether the view counts as success or cancel is
    // decided later, when the closed event arrives.
    AdMobAndroidManager.rewardBasedAdRewardedUserEvent += delegate(string param1, float param2)
    {
      if (PMLogger.DEBUG) PMLogger.Log("AndroidAdMobProvider :: rewardBasedAdRewardedUserEvent :: " + param1 + ", " + param2);
      hasReward = true;
    };

    // Clears isAdShowed immediately, then at end of frame raises EndOfAdEvent followed by
    // FalseBackFromBackgroundEvent.
    AdMobAndroidManager.interstitialDismissingScreenEvent += delegate() {
      if (PMLogger.DEBUG) PMLogger.Log("ADMOB::interstitialDidDismissEvent");
      isAdShowed = false;
      StartCoroutine(WaitBeforeAdEnd());
    };

    // hasReward picks the outcome: set by the rewarded-user event means success with one point,
    // unset means cancelled. It is reset only in ShowVideoForCoin, before each show.
    AdMobAndroidManager.rewardBasedAdDidClosedEvent += delegate() {
      if (PMLogger.DEBUG) PMLogger.Log("ADMOB::rewardBasedAdDidClosedEvent");

      videoShowed = false; 

      if (hasReward) {
        StartCoroutine(WaitBeforeWatchingSuccess());
      }
      else {
        StartCoroutine(WaitBeforeCancelWatching());
      }
    };

    // Leaving the app from an interstitial is reported as an interstitial click.
    AdMobAndroidManager.interstitialLeavingApplicationEvent  += delegate() {
      StartCoroutine(WaitBeforeClickSuccess());
    };

    AdMobAndroidManager.interstitialPresentingScreenEvent  += delegate() {
      StartCoroutine(WaitBeforeDisplayed());
    };

    Instance = this;
    if (AndroidAdMobReadyEvent != null)
    {
      AndroidAdMobReadyEvent();
    }

    if (PMLogger.DEBUG) PMLogger.Log("Finish AdMob Initialization");
  }

  /// <summary>
  /// Uses the stored interstitial id; variant only reaches the request report sent when caching is
  /// needed.
  /// </summary>
  public bool ShowAd(string variant)
  {
    return ShowDFPAd(variant, interstitalId);
  }

  /// <summary>
  /// Returns true in every case. With nothing cached it starts a request and raises AdFailEvent at
  /// end of frame, so callers learn of the miss through the event, not the return value. The
  /// parameter hides the field of the same name.
  /// </summary>
  public bool ShowDFPAd(string variant, string interstitalId)
  {
    if (PMLogger.DEBUG) PMLogger.Log("[PM] [AdMob] SHOW AdMob Interstitial: isInterstitialReady -> " + AdMobAndroid.isInterstitialReady());

    // Decides from its own flag; isInterstitialReady() is only logged. Clearing the flag after
    // display means the next show needs a new request.
    if (hasCachedInterestitial)
    {
      AdMobAndroid.displayInterstitial();
      isAdShowed = true;
      hasCachedInterestitial = false;
    }
    else
    {
      CacheInterstitialDFP(variant, interstitalId);
      StartCoroutine(WaitBeforeFail());
    }

    return true;
  }

  public bool ShowMoreGames(string variant)
  {
    return ShowAd(variant);
  }

  /// <summary>
  /// If a banner has been asked for but its view has not arrived, shouldHideBanner is set so
  /// BannerWasShow destroys it on arrival. destroyBanner runs immediately either way, and
  /// BannerHideEvent follows at end of frame.
  /// </summary>
  public bool HideBanner()
  {
    if (PMLogger.DEBUG) PMLogger.Log("[PM] [AdMob] HIDE AdMob Banner");

    if (!isBannerViewShowed && isBannerShow)
    {
      shouldHideBanner = true;
    }
    else
    {
      isBannerViewShowed = false;
      shouldHideBanner = false;
    }

    isBannerShow = false;
    AdMobAndroid.destroyBanner();
    StartCoroutine(WaitBeforeHideBanner());
    return true;
  }

  public bool IsAdShowed
  {
    get { return isAdShowed; }
  }

  public bool IsBannerShowed
  {
    get { return isBannerShow; }
  }

  public bool IsProviderEnable
  {
    get { return isProviderEnable; }
    set { isProviderEnable = value; }
  }

  public bool IsBannerEnable
  {
    get { return isBannerEnable; }
    set { isBannerEnable = value; }
  }

  private bool isCached = true;

  public bool IsCached { get { return isCached; } }

  public void CacheInterstitial(string variant)
  {
    CacheInterstitialDFP(variant, interstitalId);
  }

  /// <summary>
  /// Example: a first call sets whileCachingInterstitial and requests; a second call before the
  /// plugin answers does nothing; after a failure both flags are false again and the next call
  /// requests anew.
  /// </summary>
  public void CacheInterstitialDFP(string variant, string interstitalId)
  {
    if (!hasCachedInterestitial && !whileCachingInterstitial)
    {
      OnGetInterstitialRequestEvent("AdMob", variant);
      whileCachingInterstitial = true;
      AdMobAndroid.requestInterstitial(interstitalId);
    }
  }

  public bool IsInterstitialCached()
  {
    return hasCachedInterestitial;
  }

  public bool IsInterstitialDFPCached()
  {
    return hasCachedInterestitial;
  }

  /// <summary>
  /// Each WaitBefore coroutine delays its event until the end of the current frame instead of
  /// raising it from inside the plugin handler.
  /// </summary>
  IEnumerator WaitBeforeAdEnd()
  {
    yield return new WaitForEndOfFrame();
    OnEndOfAd();
    OnFalseBackFromBackground();
  }

  IEnumerator WaitBeforeFail()
  {
    yield return new WaitForEndOfFrame();
    OnAdFail();
  }

  IEnumerator WaitBeforeHideBanner()
  {
    yield return new WaitForEndOfFrame();
    OnBannerHide();
  }

  /// <summary>
  /// Raises EndOfAdEvent synchronously without changing isAdShowed or FalseBackFromBackground.
  /// </summary>
  public void KillShowedAd() {
    OnEndOfAd();
  }

  public event AdActionString InterstitialCachedSuccessfulEvent;
  public event AdActionString InterstitialCachedFailEvent;
  public event AdActionString InterstitialClickedEvent;
  public event AdActionString InterstitialDisplayEvent;

  public event AdActionDoubleString GetInterstitialRequestEvent;
  private void OnGetInterstitialRequestEvent(string providerTag, string variant)
  {
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting GetInterstitialRequestEvent for: " + providerTag);
    if (GetInterstitialRequestEvent != null){
      GetInterstitialRequestEvent(providerTag, variant);
    }
  }

  private void OnInterstitialCachedSuccessfulEvent(string providerTag){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialCachedSuccessfulEvent for: " + providerTag);
    if (InterstitialCachedSuccessfulEvent != null){
      InterstitialCachedSuccessfulEvent(providerTag);
    }
  }

  private void OnInterstitialCachedFailEvent(string providerTag){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialCachedFailEvent for: " + providerTag);
    if (InterstitialCachedFailEvent != null){
      InterstitialCachedFailEvent(providerTag);
    }
  }

  private void OnInterstitialClickedEvent(string providerTag){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialClickedEvent for: " + providerTag);
    if (InterstitialClickedEvent != null){
    InterstitialClickedEvent(providerTag);
    }
  }

  /// <summary>
  /// Logs the af_inter_show analytics event before notifying subscribers, even when no subscriber
  /// is attached.
  /// </summary>
  private void OnInterstitialDisplayEvent(string providerTag){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialDisplayEvent for: " + providerTag);
    AppsFlyerProvider.LogEvent("af_inter_show", string.Empty);

    if (InterstitialDisplayEvent != null){
      InterstitialDisplayEvent(providerTag);
    }
  }

  // REWARDED VIDEO

  public event AdActionInt VideoWatchedWithSuccessEvent;
  public event AdAction FailWhileWathchingVideoEvent;
  public event AdAction VideoWatchingCaneceledEvent;

  void OnVideoWatchingCaneceled()
  {
    if (VideoWatchingCaneceledEvent != null)
    {
      VideoWatchingCaneceledEvent();
    }
  }

  /// <summary>
  /// Logs af_rv_show and passes on points, which WaitBeforeWatchingSuccess always sets to 1.
  /// </summary>
  void OnVideoWatchedWithSuccess(int points)
  {
    AppsFlyerProvider.LogEvent("af_rv_show", string.Empty);

    if (VideoWatchedWithSuccessEvent != null)
    {
      VideoWatchedWithSuccessEvent(points);
    }
  }

  void OnFailWhileWathchingVideo()
  {
    if (FailWhileWathchingVideoEvent != null)
    {
      FailWhileWathchingVideoEvent();
    }
  }

  private bool isVideoEnable = true;
  private bool isVideoCached = false;
  private bool whileVideoCache = false;
  private bool hasReward = false;
  private bool videoShowed = false;

  public bool IsVideoEnable
  {
    get { return isVideoEnable; }
    set { isVideoEnable = value; }
  }

  public bool IsVideoAvailable() {
    return isVideoCached;
  }

  public void CacheVideo(string variant) {
    CacheVideoDFP(variant, rewardedId);
  }

  /// <summary>
  /// Gated only by isVideoCached and videoShowed, so calling it again before the plugin replies
  /// sends another request.
  /// </summary>
  public void CacheVideoDFP(string variant, string rewId) {
    if (!isVideoCached && !videoShowed) {
      AdMobAndroid.requestRewardBasedAd(rewId);
    }
  }

  /// <summary>
  /// Does nothing unless a video is cached and none is playing. Setting videoShowed before showing
  /// routes a failure during playback to the watching-failure path; clearing isVideoCached means
  /// CacheVideo must be called again after each show.
  /// </summary>
  public void ShowVideoForCoin(string variant)
  {
    if (isVideoCached && !videoShowed) {
      videoShowed = true;
      isVideoCached = false;
      OnFalseBackFromBackground();
      hasReward = false;
      OnVideoDisplayEvent("AdMob");
      AdMobAndroid.showRewardBasedAd();
    }
  }

  public event AdActionString VideoCachedSuccessfulEvent;
  public event AdActionString VideoCachedFailEvent;
  public event AdActionString VideoClickEvent;
  public event AdActionString VideoDisplayEvent;

  public event AdActionDoubleString GetVideoRequestEvent;
  protected virtual void OnGetVideoRequestEvent(string providerTag, string variant){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnGetVideoRequestEvent for: " + providerTag);
    if (GetVideoRequestEvent != null){
      GetVideoRequestEvent(providerTag, variant);
    }
  }

  protected virtual void OnVideoCachedSuccessfulEvent(string providerTag){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoCachedSuccessfulEvent for: " + providerTag);
    if (VideoCachedSuccessfulEvent != null){
      VideoCachedSuccessfulEvent(providerTag);
    }
  }

  protected virtual void OnVideoCachedFailEvent(string providerTag){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoCachedFailEvent for: " + providerTag);
    if (VideoCachedFailEvent != null){
      VideoCachedFailEvent(providerTag);
    }
  }

  protected virtual void OnVideoClickEvent(string providerTag){ 
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoClickEvent for: " + providerTag);
    if (VideoClickEvent != null){
      VideoClickEvent(providerTag);
    }
  }

  protected virtual void OnVideoDisplayEvent(string providerTag){
    if (PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoDisplayEvent for: " + providerTag);
    if (VideoDisplayEvent != null){
      VideoDisplayEvent(providerTag);
    }
  }

  IEnumerator WaitBeforeCancelWatching()
  {
    yield return new WaitForEndOfFrame();
    OnVideoWatchingCaneceled();
  }

  IEnumerator WaitBeforeFailWatching()
  {
    yield return new WaitForEndOfFrame();
    OnFailWhileWathchingVideo();
  }

  IEnumerator WaitBeforeCachedFailEvent() {
    yield return new WaitForEndOfFrame();
    OnVideoCachedFailEvent("AdMob");
  }

  IEnumerator WaitBeforeCachedSuccessEvent() {
    yield return new WaitForEndOfFrame();
    OnVideoCachedSuccessfulEvent("AdMob");
  }

  IEnumerator WaitBeforeWatchingSuccess() {
    yield return new WaitForEndOfFrame();
    OnVideoWatchedWithSuccess(1);
  }

  IEnumerator WaitBeforeClickSuccess() {
    yield return new WaitForEndOfFrame();
    OnInterstitialClickedEvent("AdMob");
  }

  IEnumerator WaitBeforeDisplayed() {
    yield return new WaitForEndOfFrame();
    OnInterstitialDisplayEvent("AdMob");
  }
}
