/*
 * Connects the game to the static PluginManager for rewarded and interstitial video, in-app
 * purchases, local notifications, leaderboards and sharing, and turns PluginManager events into
 * game rewards and tracking reports. Start loads the no-ads flag and the daily ad counters,
 * subscribes to the PluginManager events, runs PMIsReady for remote settings, and then starts
 * in-app initialisation. A rewarded video stores the requested BonusType in ShowVideo, and the
 * success, failure or cancel handler uses it to pick the reward and report, then resets it to
 * none. Products are keyed by ProductName position, which indexes several parallel arrays.
 * Interstitial and reward counters restart each UTC day and are persisted through GameDataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LorsaZo.Utils;

#pragma warning disable

/// <summary>
/// Meant to exist once in the scene; other code reaches it through Instance, and its public fields
/// are wired in the inspector.
/// </summary>
public class PluginsBinding : MonoBehaviour
{
	/// <summary>
	/// The integer value of each BonusType also indexes videoVariants: none (0) maps to the empty
	/// variant and temporaryUnlockLevel (1) to UNLOCK_LEVEL.
	/// </summary>
	public enum BonusType
	{
		none,
		temporaryUnlockLevel,
		refillEnergy,
		unlockMission,
		addDiamonds,
		addRevives
	}
	
	/// <summary>
	/// Each value indexes leaderboardsNames, so a new value needs an entry at the same position.
	/// </summary>
	public enum LeaderboardName
	{
		PlayerLevel
	}
	
	private string[] leaderboardsNames = new string[]
	{
		"HighestLevelPlayers"
	};

	/// <summary>
	/// Ad placement variant for each BonusType index, passed to PluginManager; for example
	/// refillEnergy (2) gives GAME and unlockMission (3) gives MENU. CacheAdsOnAppStartsCor polls
	/// every entry in order, including the empty first one and the repeated ones.
	/// </summary>
	private string[] videoVariants = new string[]
	{
		"",
		"UNLOCK_LEVEL",
		"GAME",
		"MENU",
		"MENU",
		"GAME",
		"GAME",
		"GAME",
		"GAME",
		"GAME"
	};

	/// <summary>
	/// Position is the key: (int)product indexes inAppId, debugPricesForEditor, inAppSource,
	/// inAppItemName and priceTexts, and PurchaseSuccessful casts a matched inAppId index back to
	/// this enum, so reordering any one of these breaks the mapping.
	/// </summary>
	public enum ProductName
	{
		buyEnergyPack1,
		buyEnergyPack2,
		buyEnergyPack3,
		smallDiamondsPack,
		mediumDiamondsPack,
		bigDiamondsPack,
		revivePack1,
		revivePack2,
		revivePack3
	}

	/// <summary>
	/// Store identifiers that are sent to InitInapps and BuyInapp and compared with the ids that
	/// come back in purchase callbacks.
	/// </summary>
	private string[] inAppId = new string[]
	{
		"buyEnergyPack1",
		"buyEnergyPack2",
		"buyEnergyPack3",
		"smallDiamondsPack",
		"mediumDiamondsPack",
		"bigDiamondsPack",
		"revivePack1",
		"revivePack2",
		"revivePack3"
	};

	/// <summary>
	/// Returned only inside the editor by GetInAppFormattedPrice, so price labels can be laid out
	/// without a store.
	/// </summary>
	private string[] debugPricesForEditor = new string[]
	{
		"$0.99",
		"$2.99",
		"$7.99",
		"1.88 PLN",
		"22.88 PLN",
		"541.79 PLN",
		"$0.99",
		"$2.99",
		"$7.99"
	};

	/// <summary>
	/// Purchase source per product; BuyProduct passes it to BuyInapp as its ToString text.
	/// </summary>
	private ExponeaManager.CauseOfResourcesSpend[] inAppSource = new ExponeaManager.CauseOfResourcesSpend[]
	{
		ExponeaManager.CauseOfResourcesSpend.energy_board,
		ExponeaManager.CauseOfResourcesSpend.energy_board,
		ExponeaManager.CauseOfResourcesSpend.energy_board,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
		ExponeaManager.CauseOfResourcesSpend.revive_store,
		ExponeaManager.CauseOfResourcesSpend.revive_store,
		ExponeaManager.CauseOfResourcesSpend.revive_store
	};
	
	/// <summary>
	/// Readable product name passed as the last BuyInapp argument.
	/// </summary>
	private string[] inAppItemName = new string[]
	{
		"Buy Energy Pack 1",
		"Buy Energy Pack 2",
		"Buy Energy Pack 3",
		"Small Diamonds Pack",
		"Medium Diamonds Pack",
		"Big Diamonds Pack",
		"Revive Pack 1",
		"Revive Pack 2",
		"Revive Pack 3"
	};
	
	/// <summary>
	/// PMIsReady replaces this with a remote parameter and falls back to 1 when that parameter is
	/// missing or not a number.
	/// </summary>
	private int endGameAdInterval = 1;
	/// <summary>
	/// Public, so the inspector value is used until PMIsReady replaces it with the remote value or
	/// with 180.
	/// </summary>
	public int newSessionTriggerInSeconds = 180;

	/// <summary>
	/// Caches Debug.isDebugBuild in a three-state int the first time it is read: -1 means not yet
	/// checked, 1 means debug build, 0 means release.
	/// </summary>
	public bool galmelorDebug {
		get
		{
			if (_galmelorDebug==-1) {
				if (Debug.isDebugBuild) {
					this._galmelorDebug = 1;
				}
				else {
					this._galmelorDebug = 0;
				}
			}
			return _galmelorDebug == 1;
		}
	}
	private int _galmelorDebug = -1;

 	private static PluginsBinding instance;
	private BonusType bonusType;
	private string pmShareString = "Download this game for free at: $URL";

	/// <summary>
	/// Looks the component up with FindObjectOfType only while the cached reference is null, which
	/// in Unity also covers a destroyed object. If nothing is found it logs an error and returns
	/// null, and the search runs again on the next access.
	/// </summary>
	public static PluginsBinding Instance {
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(PluginsBinding)) as PluginsBinding;
				if (instance == null)
				{
					Debug.LogError("[GalmeLor] PluginsBinding not found!");
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// Label i shows the price of (ProductName)i; null entries are skipped when prices are filled.
	/// </summary>
	public Text[] priceTexts;
	
	/// <summary>
	/// True from the moment ShowVideo sends a request until a video callback or
	/// FixPMBugWithVideoEvents clears it; while it is true, ShowVideo sends no new request.
	/// </summary>
	private bool waitForVideoOrOfferWallResponse;
	/// <summary>
	/// Read from the noAds preference in Start. Because ShowVideo calls UnlockAllAds, BlockAllAds
	/// is applied again after every video outcome while this is true.
	/// </summary>
	private bool adsRemoved;
	private bool isInReview;
	private int counterOfAttemptsToShowGameEndAds;
	private bool inappsInitialized;
	private bool restoringInapps;

	public GameObject[] noAdsObjectsToDisableAfterRemovingAds;
	public GameObject[] objectToDisableInReview;
	public Text restorePurchaseButtonTxt;

	/// <summary>
	/// Per-day counts passed to the BELNERENInfocCalls.Ads reports; they are zeroed when the UTC
	/// date changes and saved after each increment.
	/// </summary>
	private int adsInterstitialCounter;
	private int adsRewardCounter;
	/// <summary>
	/// UTC time of the last counter reset, stored in preferences as DateTime.ToBinary text.
	/// </summary>
	private System.DateTime lastAdDay;

	public bool safeRateMePopup;
	private bool showVideoCorIsRunning;

	/// <summary>
	/// Runs as a coroutine so in-app initialisation can wait one frame. The counters are loaded
	/// first because the video and interstitial handlers read them. PMIsReady runs here if
	/// PluginManager is already ready, and it is also subscribed to the ready event for the case
	/// where readiness comes later.
	/// </summary>
	IEnumerator Start()
	{
		LoadAdsCounterData();
		adsRemoved = GameDataManager.GetInt(GameDataManager.PrefsType.noAds, 0) == 0 ? false : true;

		if (adsRemoved)
		{
			for (int i = 0; i < noAdsObjectsToDisableAfterRemovingAds.Length; i++)
			{
				// Turns off the animation's disableObjectOnHide before the object is deactivated
				// directly.
				GuiRectAnim anim = noAdsObjectsToDisableAfterRemovingAds[i].GetComponent<GuiRectAnim>();
				if (anim != null)
				{
					anim.disableObjectOnHide = false;
				}
				noAdsObjectsToDisableAfterRemovingAds[i].SetActive(false);
			}

			PluginManager.BlockAllAds();
			PluginManager.BlockAdsAfterBuyingInapp();
		}

		// Review-dependent objects start hidden. Since IsInReview reports true until PluginManager
		// is ready, only PMIsReady shows them again, and only outside review.
		for (int i = 0; i < objectToDisableInReview.Length; i++)
		{
			objectToDisableInReview[i].SetActive(false);
		}

		if (PluginManager.IsPluginManagerReady)
		{
			PMIsReady();
		}

		PluginManager.PluginManagerIsReadyEvent += PMIsReady;
		PluginManager.PurchaseInappSucesfullEvent += PurchaseSuccessful;
		PluginManager.PurchaseInappFailEvent += PurchaseFailed;
		PluginManager.VideoWatchedWithSuccessEvent += VideoWatchedWithSuccess;
		PluginManager.FailWhileWathchingVideoEvent += VideoWatchingFailed;
		PluginManager.VideoWatchingCancelledEvent += VideoWatchingCanceled;
		PluginManager.RestoreInappsFailEvent += HandleRestoreInappsFailEvent;
		PluginManager.RestoreInappsSuccessfullEvent += HandleRestoreInappsSuccessfullEvent;
		PluginManager.InterstitialDisplayedEvent += InterstitialDisplayedCallback;
		PluginManager.InterstitialClickedEvent += InterstitialClickedCallback;

		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadingStart;
		LevelManager.Instance.OnLevelUnload += HandleLevelUnload;

		// Waits one frame, then calls InitializeInapps at once and again 3 seconds later. The
		// second call does nothing if inappsInitialized is already true.
		yield return 0;

		InitializeInapps();
		Invoke("InitializeInapps", 3);
	}

	/// <summary>
	/// Tells PluginManager the game is in gameplay while a level loads and in the main menu after
	/// it unloads. Both handlers are ignored before PluginManager is ready.
	/// </summary>
	void HandleLevelLoadingStart (int levelID)
	{
		if(PluginManager.IsPluginManagerReady)
		{
			PluginManager.SetGameState( PMGameState.gameplay );
		}
	}

	void HandleLevelUnload()
	{
		if(PluginManager.IsPluginManagerReady)
		{
			PluginManager.SetGameState(PMGameState.main_menu);
		}
	}

	/// <summary>
	/// Runs once PluginManager reports ready. It re-applies the ad block, reads the remote
	/// settings, passes loot crate parameters to Shop, shows the review-dependent objects when not
	/// in review, and caches ads unless this is the first launch.
	/// </summary>
	void PMIsReady()
	{
		if (adsRemoved)
		{
			PluginManager.BlockAllAds();
		}

		// int.TryParse writes 0 to the out field when it fails, so the fallback assignment is what
		// restores 1.
		if (!int.TryParse(PluginManager.GetRemoteParameter("_GAME_END_GAME_AD_INTERVAL"), out endGameAdInterval))
		{
			endGameAdInterval = 1;
		}

		// The public safeRateMePopup is always reset to false when PluginManager becomes ready.
		safeRateMePopup  = false;

		if (!int.TryParse(PluginManager.GetRemoteParameter("_GAME_NEW_SESSION_TRIGGER_IN_SECONDS"), out newSessionTriggerInSeconds))
		{
			newSessionTriggerInSeconds = 180;
		}

		// LOOT_CRATE_PARAMS is JSON parsed with JsonUtility. An empty parameter, or a parsed
		// object whose ashTicketType is empty, makes Shop use DefaultLootCrateParams.
		string lootCrateParamsStr = PluginManager.GetRemoteParameter ("LOOT_CRATE_PARAMS");

		if (!string.IsNullOrEmpty (lootCrateParamsStr)) 
		{
			Shop.LootCrateParams lootCrateParams = JsonUtility.FromJson<Shop.LootCrateParams>(lootCrateParamsStr);

			Shop.Instance.UpdateLootCrateParams(string.IsNullOrEmpty (lootCrateParams.ashTicketType) ? Shop.DefaultLootCrateParams : lootCrateParams);
		}
		else 
		{
			Shop.Instance.UpdateLootCrateParams(Shop.DefaultLootCrateParams);
		}

		if (!IsInReview())
		{
			for (int i = 0; i < objectToDisableInReview.Length; i++)
			{
				objectToDisableInReview[i].SetActive(true);
			}
		}

		// Ads are not pre-cached on the first launch; other code can still call
		// CacheAdsOnAppStarts later.
		if (GameDataManager.ApplicationLaunchType != GameDataManager.ApplicationLaunchTypes.firstLaunch)
		{
			CacheAdsOnAppStarts();
		}
	}

	private bool appStartsAdsCached;
	/// <summary>
	/// The flag is set before the coroutine starts, so caching begins at most once per session
	/// however often this is called.
	/// </summary>
	public void CacheAdsOnAppStarts() {
		if (appStartsAdsCached) {
			return;
		}
		appStartsAdsCached = true;
		StartCoroutine(CacheAdsOnAppStartsCor());
	}
	
	/// <summary>
	/// The event subscription and Invoke("VideoWatchedWithSuccess") in ShowVideo go through this
	/// parameterless overload; the value it forwards is not read.
	/// </summary>
	private void VideoWatchedWithSuccess()
	{
		VideoWatchedWithSuccess(0);
	}

	/// <summary>
	/// Success handler. It hides the waiting screen, restores the volume that ShowVideo muted, and
	/// grants and reports the reward for bonusType. Every case except addDiamonds increments the
	/// daily reward counter before the Ads report, so the report carries the new count. addDiamonds
	/// sends no Ads report.
	/// </summary>
	private void VideoWatchedWithSuccess(int val)
	{
		if (Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] VideoWatchedWithSuccess "+ bonusType );
		}

		HideWaitingScreen();
		AudioListener.volume = 1f;
		switch (bonusType)
		{
			case BonusType.temporaryUnlockLevel:
				LevelSelectBoardController.Instance.TemporaryUnlockCurrentLevel();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.unlock_level, "", LevelSelectBoardController.Instance.GetTemporaryUnlockLevelName());
				
				IncreaseCounterReward();
				BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.temp_unlock_level, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.succes_show, true, adsRewardCounter, "", 0);
				break;
			case BonusType.refillEnergy:
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Video_Watched);
				
				EnergyManager.Instance.AddEnergyVideoBuy();
				EnergyManager.Instance.VideoAdClosed();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.get_lives, "", "");
				
				IncreaseCounterReward();
				// The report scene depends on context: a loaded level means the offer came from
				// gameplay, otherwise from the store screen.
				if (LevelManager.Instance.isLevelLoaded) {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_free_hp, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.succes_show, true, adsRewardCounter, "", 0);
				} else {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_hp_in_ball_store, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.succes_show, true, adsRewardCounter, "", 0);
				}
				break;
			case BonusType.unlockMission:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.skip_mission, MissionsManager.Instance.GetMissionToUnlockByVideoAdName(), "");
				
				IncreaseCounterReward();
				BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.skip_mission, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.succes_show, true, adsRewardCounter, "", 0);
				// The mission name used for tracking is read from MissionsManager before
				// UnlockMissionByVideoAd runs.
				MissionsManager.Instance.UnlockMissionByVideoAd();
				break;
			case BonusType.addDiamonds:
				MissionsManager.Instance.AddDiamondsForVideo();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.add_diamonds, "", "");
				break;
			case BonusType.addRevives:
				ReviveManager.Instance.AddRevivesForVideoAd();
				ReviveManager.Instance.VideoAdClosed();
				
				IncreaseCounterReward();
				if (LevelManager.Instance.isLevelLoaded) {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.revive, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.succes_show, true, adsRewardCounter, "", 0);
				} else {

					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_hearts_in_heart_store, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.succes_show, true, adsRewardCounter, "", 0);
				}
				break;
		}
		
		// Queries video availability for both variants again; the returned values are not used
		// here.
		PluginManager.IsAnyVideoAdAvaileable("GAME");
		PluginManager.IsAnyVideoAdAvaileable("MENU");
		// After this reset a repeated callback grants nothing, because the switch has no case for
		// none.
		bonusType = BonusType.none;

		waitForVideoOrOfferWallResponse = false;
		if (adsRemoved)
		{
			PluginManager.BlockAllAds();
		}
	}


	/// <summary>
	/// Failure handler. It grants nothing and reports fail_show with the current reward counter,
	/// which is not incremented. The energy and revive managers still get VideoAdClosed, and a
	/// popup tells the player no video is available.
	/// </summary>
	private void VideoWatchingFailed()
	{
		if (Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] VideoWatchingFailed "+ bonusType );
		}
		HideWaitingScreen();
		AudioListener.volume = 1f;
		switch (bonusType)
		{
			case BonusType.temporaryUnlockLevel:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.unlock_level, "", LevelSelectBoardController.Instance.GetTemporaryUnlockLevelName());
				BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.temp_unlock_level, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "", 0);
				break;
			case BonusType.refillEnergy:
				EnergyManager.Instance.VideoAdClosed();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.get_lives, "", "");
				if (LevelManager.Instance.isLevelLoaded) {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_free_hp, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "", 0);
				} else {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_hp_in_ball_store, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "", 0);
				}
				break;
			case BonusType.unlockMission:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.skip_mission, MissionsManager.Instance.GetMissionToUnlockByVideoAdName(), "");
				BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.skip_mission, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "", 0);
				break;
			case BonusType.addDiamonds:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.add_diamonds, "", "");
				break;
			case BonusType.addRevives:
				ReviveManager.Instance.VideoAdClosed();
				if (LevelManager.Instance.isLevelLoaded) {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.revive, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "", 0);
				} else {

					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_hearts_in_heart_store, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "", 0);
				}
				break;
		}
		bonusType = BonusType.none;
		PluginManager.ShowPopup(Translator.GetValidatedString("Sorry"),Translator.GetValidatedString("NoVideoAtTheMoment"), Translator.GetValidatedString("Ok"));
		
		PluginManager.IsAnyVideoAdAvaileable("GAME");
		PluginManager.IsAnyVideoAdAvaileable("MENU");
		waitForVideoOrOfferWallResponse = false;
		if (adsRemoved)
		{
			PluginManager.BlockAllAds();
		}
	}

	/// <summary>
	/// Cancel handler. It follows the failure path but tracks ad_skipped, passes "cancel" to each
	/// Ads report, and shows a popup saying the whole video must be watched.
	/// </summary>
	private void VideoWatchingCanceled()
	{
		if (Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] VideoWatchingCanceled "+ bonusType );
		}
		HideWaitingScreen();
		AudioListener.volume = 1f;
		switch (bonusType)
		{
			case BonusType.temporaryUnlockLevel:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.unlock_level, "", LevelSelectBoardController.Instance.GetTemporaryUnlockLevelName());
				BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.temp_unlock_level, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel", 0);
				break;
			case BonusType.refillEnergy:
				EnergyManager.Instance.VideoAdClosed();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.get_lives, "", "");
				if (LevelManager.Instance.isLevelLoaded) {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_free_hp, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel", 0);
				} else {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_hp_in_ball_store, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel", 0);
				}
				break;
			case BonusType.unlockMission:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.skip_mission, MissionsManager.Instance.GetMissionToUnlockByVideoAdName(), "");
				BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.skip_mission, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel", 0);
				break;
			case BonusType.addDiamonds:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.add_diamonds, "", "");
				break;
			case BonusType.addRevives:
				ReviveManager.Instance.VideoAdClosed();
				if (LevelManager.Instance.isLevelLoaded) {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.revive, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel", 0);
				} else {
					BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.get_hearts_in_heart_store, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel", 0);
				}
				break;
		}
		bonusType = BonusType.none;
		
		PluginManager.ShowPopup(Translator.GetValidatedString("Sorry"), Translator.GetValidatedString("NeedWatchWholeVideo"), Translator.GetValidatedString("Ok"));
		
		
		PluginManager.IsAnyVideoAdAvaileable("GAME");
		PluginManager.IsAnyVideoAdAvaileable("MENU");
		
		waitForVideoOrOfferWallResponse = false;

		if (adsRemoved)
		{
			PluginManager.BlockAllAds();
		}
	}

	/// <summary>
	/// Finds the product by a linear search of inAppId and converts the matched index to
	/// ProductName. An id with no match grants nothing, but the waiting screen is still hidden.
	/// </summary>
	private void PurchaseSuccessful(string obj, bool isRestored)
	{
		for (int i = 0; i < inAppId.Length; i++)
		{
			if (obj.Equals(inAppId[i]))
			{
				SuccessfulBuyProduct((ProductName) i, true);
				break;
			}
		}

		HideWaitingScreen();
	}

	/// <summary>
	/// Grants the content for the product and then saves game data, so the grant is persisted in
	/// every case. The pack indexes 0 to 2 passed to the energy and revive managers follow the
	/// product's position within its group.
	/// </summary>
	private void SuccessfulBuyProduct(ProductName product, bool logEvent = true)
	{
		switch (product)
		{
			case ProductName.buyEnergyPack1:
				EnergyManager.Instance.AddEnergyIAppBuy(0);
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Purchased);
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.lives_10, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
			
			case ProductName.buyEnergyPack2:
				EnergyManager.Instance.AddEnergyIAppBuy(1);
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Purchased);

				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.lives_30, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
			
			case ProductName.buyEnergyPack3:
				EnergyManager.Instance.AddEnergyIAppBuy(2);
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Purchased);

				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.lives_50, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
			
			case ProductName.smallDiamondsPack:
				// Buying any diamond pack also stops the shop's lottery tutorial from showing
				// again.
				GameManager.Instance.shopTutorialController.NeverShowLotteryTutorial();
				MissionsManager.Instance.AddSmallDiamondsPack();

				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_diamond_pack, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
		
			case ProductName.mediumDiamondsPack:
				GameManager.Instance.shopTutorialController.NeverShowLotteryTutorial();
				MissionsManager.Instance.AddMediumDiamondsPack();

				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.medium_diamond_pack, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;

			case ProductName.bigDiamondsPack:
				GameManager.Instance.shopTutorialController.NeverShowLotteryTutorial();
				MissionsManager.Instance.AddBigDiamondsPack();

				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.large_diamond_pack, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
				
			case ProductName.revivePack1:
				ReviveManager.Instance.AddRevivesPack(0);
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_hearts_box, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
		
			case ProductName.revivePack2:
				ReviveManager.Instance.AddRevivesPack(1);
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.medium_hearts_box, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
			
			case ProductName.revivePack3:
				ReviveManager.Instance.AddRevivesPack(2);
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.large_hearts_box, BELNERENInfocCalls.PurchaseAction.success, "", 0, "", "");
				break;
		}

		GameDataManager.Instance.Save();
	}

	/// <summary>
	/// The failure popup is shown before the id lookup, so it appears even for an id that is not in
	/// inAppId.
	/// </summary>
	private void PurchaseFailed(string obj)
	{
		PluginManager.ShowPopup(Translator.GetValidatedString("PurchaseFail"), Translator.GetValidatedString("TryAgainLater"), Translator.GetValidatedString("Ok"));
		for (int i = 0; i < inAppId.Length; i++)
		{
			if (obj.Equals(inAppId[i]))
			{
				FailedBuyProduct((ProductName)i);
				break;
			}
		}

		HideWaitingScreen();
	}

	/// <summary>
	/// Sends only the fail report for the product; nothing is granted or removed.
	/// </summary>
	private void FailedBuyProduct(ProductName product)
	{
		switch (product)
		{
			case ProductName.buyEnergyPack1:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.lives_10, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
			
			case ProductName.buyEnergyPack2:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.lives_30, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
			
			case ProductName.buyEnergyPack3:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.lives_50, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
			case ProductName.smallDiamondsPack:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_diamond_pack, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
			case ProductName.mediumDiamondsPack:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.medium_diamond_pack, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
			case ProductName.bigDiamondsPack:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.large_diamond_pack, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
			
			case ProductName.revivePack1:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_hearts_box, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
		
			case ProductName.revivePack2:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.medium_hearts_box, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
			
			case ProductName.revivePack3:
				BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.large_hearts_box, BELNERENInfocCalls.PurchaseAction.fail, "", 0, "", "");
				break;
		}
	}

	/// <summary>
	/// Both restore handlers set the button text back from the "restoring..." that RestoreInapps
	/// set, show a result popup, and close the waiting screen.
	/// </summary>
	private void HandleRestoreInappsSuccessfullEvent()
	{
		restorePurchaseButtonTxt.text = "restore purchases";
		PluginManager.ShowPopup("Restore purchase", "Restore purchase successful", "OK");

		HideWaitingScreen();
	}

	private void HandleRestoreInappsFailEvent()
	{
		restorePurchaseButtonTxt.text = "restore purchases";
		PluginManager.ShowPopup("Restore purchase", "Restore purchase failed", "OK");

		HideWaitingScreen();
	}

	/// <summary>
	/// Removes both handlers that InitializeInapps subscribed, so they fire only for this
	/// initialisation. It then fills every non-null price label now that GetInAppFormattedPrice can
	/// return store prices.
	/// </summary>
	private void InitInappsSuccessfull()
	{
		inappsInitialized = true;
		PluginManager.InitInappsSuccessfullEvent -= InitInappsSuccessfull;
		PluginManager.InitInappsFailEvent -= InitInappsFailed;

		for (int i = 0; i < priceTexts.Length; i++)
		{
			if(priceTexts[i] != null)
			{
				priceTexts[i].text = GetInAppFormattedPrice((ProductName)i);
			}
		}
		
		if(WellcomeOfferController.Instance)
		{
			WellcomeOfferController.Instance.UpdatePrices();
		}
	}

	/// <summary>
	/// Only unsubscribes. inappsInitialized stays false, so a later InitializeInapps call, such as
	/// the delayed one from Start, tries again.
	/// </summary>
	private void InitInappsFailed()
	{
		PluginManager.InitInappsSuccessfullEvent -= InitInappsSuccessfull;
		PluginManager.InitInappsFailEvent -= InitInappsFailed;
	}

	/// <summary>
	/// Uses the first label as the test: when it is null or empty, every label is refilled. An
	/// empty priceTexts array does nothing.
	/// </summary>
	public void UpdatePricesForEmpty()
	{
		if (priceTexts.Length>0 && (priceTexts[0] == null || priceTexts[0].text == string.Empty))
		{
			for (int i = 0; i < priceTexts.Length; i++)
			{
				if(priceTexts[i] != null)
				{
					priceTexts[i].text = GetInAppFormattedPrice((ProductName)i);
				}
			}
		}
	}

	/// <summary>
	/// Reports true while PluginManager is not ready, so review-dependent content stays hidden
	/// until ready.
	/// </summary>
	public bool IsInReview()
	{
		return PluginManager.IsPluginManagerReady ? PluginManager.IsInReview() : true;
	}

	public bool IsVideoAvailable(BonusType bonus)
	{
		return IsAnyVideoAdAvaileable(videoVariants[(int) bonus] );
	}

	/// <summary>
	/// Shows the waiting screen and records the bonus before branching. In the editor it mutes
	/// audio and simulates success after 1.5 seconds. Before PluginManager is ready it only hides
	/// the screen. Otherwise, if no request is pending, it unlocks ads, mutes audio, marks the
	/// request pending and asks for the video.
	/// </summary>
	public void ShowVideo(BonusType bonus)
	{
		ShowWaitingScreen();

		if (Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] ShowVideo ::: bonus = "+ bonus +", variant = "+ videoVariants[(int) bonus] );
		}
		bonusType = bonus;
		string variant = videoVariants[(int)bonus];

		if (Application.isEditor)
		{
			AudioListener.volume = 0f;
			Invoke("VideoWatchedWithSuccess", 1.5f);
			return;
		}
		if (!PluginManager.IsPluginManagerReady)
		{
			HideWaitingScreen();
			return;
		}

		if (!waitForVideoOrOfferWallResponse)
		{
			PluginManager.UnlockAllAds();
			AudioListener.volume = 0f;

			waitForVideoOrOfferWallResponse = true;

			// The game state is switched to main_menu only around the ShowVideoForCoin call and
			// then put back, the same swap that IsAnyVideoAdAvaileable uses.
			PMGameState gameState = PluginManager.GetGameState();
			PluginManager.SetGameState( PMGameState.main_menu );
			PluginManager.ShowVideoForCoin(variant, true);
			PluginManager.SetGameState(gameState);
		}
	}

	/// <summary>
	/// Clears a pending video request when no callback has arrived. It hides the waiting screen,
	/// restores volume and re-blocks ads, but leaves bonusType as it is. It does nothing when no
	/// request is pending.
	/// </summary>
	public void FixPMBugWithVideoEvents()
	{
		if(waitForVideoOrOfferWallResponse)
		{
			HideWaitingScreen();

			if (Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] FixPMBugWithVideoEvents");
			}

			waitForVideoOrOfferWallResponse = false;
			AudioListener.volume = 1f;

			waitForVideoOrOfferWallResponse = false;

			if (adsRemoved)
			{
				PluginManager.BlockAllAds();
			}
		}
	}

	public void RegisterPush()
	{
		PluginManager.RegisterPush();
	}

	/// <summary>
	/// Does nothing while PluginManager is not ready, not even the clearing. Otherwise it clears
	/// earlier notifications when asked, and schedules a new one at local DateTime.Now plus the
	/// delay only when the delay is over 1 second, so 0 or 1 just clears.
	/// </summary>
	public void SetLocalNotification(float timeFromNowInSeconds, string message, bool clearPrevious = true)
	{
		if (galmelorDebug)
		{
			Debug.Log("[GalmeLor] .....PluginManager.ScheduleGameNotification: timeFromNowInSeconds = "+ timeFromNowInSeconds
				+", System.DateTime.Now.AddSeconds( timeFromNowInSeconds ) "+ System.DateTime.Now.AddSeconds( timeFromNowInSeconds ).ToLocalTime()
				+", message = "+ message
				+", PM is ready: "+PluginManager.IsPluginManagerReady);
		}
		if (PluginManager.IsPluginManagerReady)
		{
			if (clearPrevious)
			{
				PluginManager.ClearGameNotifications();
			}
			if (timeFromNowInSeconds > 1)
			{
				if (galmelorDebug)
				{
					Debug.Log("[GalmeLor] <!>");
				}
				PluginManager.ScheduleGameNotification( message, System.DateTime.Now.AddSeconds( timeFromNowInSeconds ));
			}
		}

	}

	public void ClearLocalNotification()
	{
		if (galmelorDebug)
		{
			Debug.Log("[GalmeLor] .....ClearLocalNotification");
		}
		if (PluginManager.IsPluginManagerReady)
		{
			PluginManager.ClearGameNotifications();
		}
	}

	/// <summary>
	/// Always reports true in the editor. On a device it reports false while PluginManager is not
	/// ready, and the game-state swap happens in both cases.
	/// </summary>
	public bool IsAnyVideoAdAvaileable(string variant = "GAME")
	{
		if (Application.isEditor)
		{
			return true;
		}

		bool isAvaileable = false;

		PMGameState gameState = PluginManager.GetGameState();
		PluginManager.SetGameState( PMGameState.main_menu );
		isAvaileable = PluginManager.IsPluginManagerReady ? PluginManager.IsAnyVideoAdAvaileable( variant ) : false;
		PluginManager.SetGameState(gameState);

		return isAvaileable;
	}

	/// <summary>
	/// Skipped when ads are removed or PluginManager is not ready. It shows the cached GAMEOVER_AD
	/// and re-caches it 0.5 seconds later. CancelInvoke first means rapid calls leave only one
	/// pending cache request.
	/// </summary>
	public void ShowGameEndAd()
	{
		if (adsRemoved)
		{
			return;
		}

		if (!PluginManager.IsPluginManagerReady)
		{
			return;
		}

		PluginManager.ShowCachedAdWithVariant ( "GAMEOVER_AD" );
		CancelInvoke ( "CacheGameEndAd" );
		Invoke ( "CacheGameEndAd", 0.5f );
	}

	void CacheGameEndAd () {
		PluginManager.CacheAdWithVariant ( "GAMEOVER_AD" );
	}
	
	/// <summary>
	/// The product index is checked against inAppId before the same index reads inAppSource and
	/// inAppItemName, which have the same length.
	/// </summary>
	public void BuyProduct(ProductName product)
	{
		ShowWaitingScreen();
		if ((int) product >= inAppId.Length)
		{
			Debug.LogError("[GalmeLor] BuyProduct ::: product>=inAppId.Length ::: "+ (int)product +" >= "+ inAppId.Length +" ::: product = "+ product);
			return;
		}
		PluginManager.BuyInapp(inAppId[(int) product], inAppSource[(int) product].ToString(), inAppItemName[(int) product]);
	}

	/// <summary>
	/// Marks restoring as in progress for 1 second through the DisableRestoringInapps invoke,
	/// independent of when the restore result arrives.
	/// </summary>
	public void RestoreInapps()
	{
		ShowWaitingScreen();
		restorePurchaseButtonTxt.text = "restoring...";
		restoringInapps = true;
		Invoke("DisableRestoringInapps", 1f);
		PluginManager.RestoreInapps();
		ShowWaitingScreen();
	}

	public void ShowLeaderboard(LeaderboardName leaderboard = LeaderboardName.PlayerLevel)
	{
		if (galmelorDebug)
		{
			Debug.Log("[GalmeLor] ShowLeaderboard");
		}
		PluginManager.ShowLeaderboard(leaderboardsNames[(int) leaderboard], LeaderboardTimeScope.all);
	}

	public void ReportScore(int score, LeaderboardName leaderboard)
	{
		PluginManager.ReportScore(score, leaderboardsNames[(int) leaderboard]);
	}

	public void ShowAchievements()
	{
		PluginManager.ShowAchievements();
	}

	public bool GameCenterIsSignedIn()
	{
		return PluginManager.GameCenterIsSignedIn();
	}

	public void GameCenterLogIn()
	{
		PluginManager.GameCenterLogIn();
	}

	public void GameCenterLogOut()
	{
		PluginManager.GameCenterLogOut();
	}

	/// <summary>
	/// Shares two items: the screenshot path and the share text with $URL replaced by the app link
	/// from PluginManager.
	/// </summary>
	public void ShowShare()
	{
		string[] shareItems = new string[] 
		{
			ScreenshotController.Instance.ScreenshotPath, 
			pmShareString.Replace("$URL", PluginManager.GetAppLink())
		};
		Debug.Log("PluginManager.OpenSharePanel: shareItems[0] = " + shareItems[0] + ", shareItems[1] = " + shareItems[1]);
		PluginManager.OpenSharePanel(shareItems);
		ScreenshotController.Instance.BackFromShareBoardSilent();
	}

	/// <summary>
	/// For each variant it polls availability every 0.5 seconds. counter-- returns the old value,
	/// so the loop breaks after the sixth wait (5, 4, 3, 2, 1, 0), up to 3 seconds per variant and
	/// 30 seconds for the ten entries. It then caches the game-over ad. In the editor every check
	/// is true at once.
	/// </summary>
	IEnumerator CacheAdsOnAppStartsCor()
	{
		for (int i=0;i<videoVariants.Length;i++)
		{
			int counter = 5;
			while (!IsAnyVideoAdAvaileable(videoVariants[i]))
			{
				yield return new WaitForSeconds(0.5f);
				if (counter-- <= 0) { break; }
			}
		}
		CacheGameEndAd();
	}

	/// <summary>
	/// A displayed interstitial increments the daily counter before the report; a click reports the
	/// current count without incrementing. Both restore full volume.
	/// </summary>
	void InterstitialDisplayedCallback (string value) {
		IncreaseCounterInterstitial();
		BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.end_of_level, BELNERENInfocCalls.AdsType.interstitial, BELNERENInfocCalls.AdsAction.succes_show, true, adsInterstitialCounter, "", 0);
		AudioListener.volume = 1f;
	}

	void InterstitialClickedCallback (string value) {
		BELNERENInfocCalls.Ads(BELNERENInfocCalls.AdsScene.end_of_level, BELNERENInfocCalls.AdsType.interstitial, BELNERENInfocCalls.AdsAction.click_add, true, adsInterstitialCounter, "", 0);
		AudioListener.volume = 1f;
	}

	/// <summary>
	/// Compares the UTC date of the last reset with today. For example, with a last reset at 23:50
	/// UTC and the next ad shown after midnight UTC, both counters are zeroed and this one becomes
	/// 1.
	/// </summary>
	void IncreaseCounterInterstitial()
	{
		if (lastAdDay.Date != System.DateTime.UtcNow.Date)
		{
			ResetAdsCounters();
		}

		adsInterstitialCounter++;
		SaveAdsCounterData();
	}

	/// <summary>
	/// Works like the interstitial counter. A date change zeroes both counters, so after a new day
	/// the interstitial count also starts from 0.
	/// </summary>
	void IncreaseCounterReward()
	{
		if (lastAdDay.Date != System.DateTime.UtcNow.Date)
		{
			ResetAdsCounters();
		}

		adsRewardCounter++;
		SaveAdsCounterData();
	}

	/// <summary>
	/// Records the current UTC time as the new day marker; saving is left to the caller's
	/// SaveAdsCounterData.
	/// </summary>
	void ResetAdsCounters()
	{
		lastAdDay = System.DateTime.UtcNow;
		adsRewardCounter = 0;
		adsInterstitialCounter = 0;
	}

	/// <summary>
	/// A stored "0", which is also the default, means no date has been saved, so today becomes the
	/// marker. Any other value is decoded with DateTime.FromBinary, and stored text that is not a
	/// number makes Convert.ToInt64 throw.
	/// </summary>
	void LoadAdsCounterData()
	{
		long d = System.Convert.ToInt64(GameDataManager.PlayerPrefsGetString("InfocAdsDate", "0", false));
		
		if (d == 0)
		{
			lastAdDay = System.DateTime.UtcNow; 
		}
		else
		{
			lastAdDay = System.DateTime.FromBinary(d);
		}

		adsInterstitialCounter = GameDataManager.PlayerPrefsGetInt("InfocInterCounter", 0, false, true);
		adsRewardCounter = GameDataManager.PlayerPrefsGetInt("InfocRewardCounter", 0, false, true);
	}

	/// <summary>
	/// Writes the date marker and both counters together, so they are read back as a consistent
	/// set.
	/// </summary>
	void SaveAdsCounterData()
	{
		GameDataManager.PlayerPrefsSetString("InfocAdsDate", lastAdDay.ToBinary().ToString(), false);
		GameDataManager.PlayerPrefsSetInt("InfocInterCounter", adsInterstitialCounter, false);
		GameDataManager.PlayerPrefsSetInt("InfocRewardCounter", adsRewardCounter, false);
	}

	/// <summary>
	/// Subscribes the init handlers and requests initialisation only while inappsInitialized is
	/// false; the success handler sets that flag.
	/// </summary>
	private void InitializeInapps()
	{
		if (!inappsInitialized)
		{
			PluginManager.InitInappsSuccessfullEvent += InitInappsSuccessfull;
			PluginManager.InitInappsFailEvent += InitInappsFailed;

			PluginManager.InitInapps(inAppId);
		}
	}

	private void DisableRestoringInapps()
	{
		restoringInapps = false;
	}

	/// <summary>
	/// The editor returns the debug table entry, or an empty string past its end. On a device it
	/// returns an empty string until PluginManager is ready and inapps are initialised, then the
	/// store's formatted price, or "-" for an index past inAppId. Every call is logged.
	/// </summary>
	public string GetInAppFormattedPrice(ProductName product)
	{
		string price = string.Empty;

		if (Application.isEditor)
		{
			if ((int) product < debugPricesForEditor.Length)
			{
				price = debugPricesForEditor[(int)product];
			}
			else
			{
				price = string.Empty;
			}

			return price;
		}

		if (PluginManager.IsPluginManagerReady && inappsInitialized)
		{
			if ((int) product < inAppId.Length)
			{
				price = PluginManager.GetInappFormattedPrice(inAppId[(int)product]);
			}
			else
			{
				price = "-";
			}
		}

		Debug.Log("GetInAppFormattedPrice: product = " + product +", price = "+ price +", inappsInitialized = "+inappsInitialized);
		return price;
	}
	
	void ShowWaitingScreen()
	{
		BoardManager.Instance.SwitchBoard(BoardManager.Board.waitingForIAP);
	}

	/// <summary>
	/// Goes back only when the waiting board is current, so repeated callbacks, or a callback with
	/// no waiting screen open, do not close some other board.
	/// </summary>
	void HideWaitingScreen()
	{
		if (BoardManager.Instance.currentBoard == BoardManager.Board.waitingForIAP)
		{
			BoardManager.Instance.BackBoard();
		}
	}
}
