/*
 * Static analytics helpers on a MonoBehaviour, called without an instance. TrackEvent turns an
 * EventType, a level name and a progress value into an event-name string. The AppsFlyer methods
 * read game state from GameManager, GameDataManager and the infoc session ID, then log events
 * through AppsFlyerProvider. Level-start logging keeps per-session state in three static fields.
 * The win, fail and player-level milestones are each guarded by a stored integer flag that is set
 * to 1 after logging, so a milestone is not logged again while its flag stays set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Builds the name from type alone. levelName is lowercased for level_start, level_pass and
	/// both funnel cases, so it must be non-null there, and progress matters only for level_pass.
	/// </summary>
	public static void TrackEvent(EventManager.EventType type, string levelName = "", int progress = -1)
	{
		string eventName = string.Empty;
		switch (type)
		{
		case EventManager.EventType.main_menu_play:
			eventName = "main_menu_play";
			break;
		case EventManager.EventType.main_menu_settings:
			eventName = "main_menu_settings";
			break;
		case EventManager.EventType.level_start:
			eventName = "level_" + levelName.ToLower() + "_start";
			break;
		case EventManager.EventType.level_pass:
			// Rounds progress down to a multiple of 10, capped at 100: 87 becomes 80 and 250
			// becomes 100. Values below 10, including the default -1, pass through unchanged.
			if (progress >= 100)
			{
				progress = 100;
			}
			else if (progress >= 90)
			{
				progress = 90;
			}
			else if (progress >= 80)
			{
				progress = 80;
			}
			else if (progress >= 70)
			{
				progress = 70;
			}
			else if (progress >= 60)
			{
				progress = 60;
			}
			else if (progress >= 50)
			{
				progress = 50;
			}
			else if (progress >= 40)
			{
				progress = 40;
			}
			else if (progress >= 30)
			{
				progress = 30;
			}
			else if (progress >= 20)
			{
				progress = 20;
			}
			else if (progress >= 10)
			{
				progress = 10;
			}
			// Below 10 no pass name is built and eventName stays empty. For example, "Forest" with
			// progress 87 gives "level_forest_pass_80 ", which ends in a space.
			if (progress >= 10)
			{
				eventName = eventName + "level_" + levelName.ToLower() + "_pass_" + progress + " ";
			}
			break;
		// Funnel names keep an upper-case prefix and append the lowercased level name, so "Forest"
		// gives LEVEL_START_FUNNEL_forest.
		case EventManager.EventType.LEVEL_START_FUNNEL_X:
			eventName = "LEVEL_START_FUNNEL_" + levelName.ToLower();
			break;
		case EventManager.EventType.LEVEL_WON_FUNNEL_X:
			eventName = "LEVEL_WON_FUNNEL_" + levelName.ToLower();
			break;
		}
		if (!string.IsNullOrEmpty(eventName))
		{
		}
	}

	public static void TrackGAEvent(EventManager.GAEventType type)
	{
	}

	public static void TrackGAEvent(EventManager.GAEventType type, string levelName)
	{
	}

	public static void TrackGAEvent(EventManager.GAEventType type, bool val)
	{
	}

	public static void TrackGAEvent(EventManager.GAEventType type, int val)
	{
	}

	public static void TrackGAEvent(EventManager.GAEventType type, string levelName, int progress, int crowns)
	{
	}

	public static void TrackGAEvent(EventManager.GAEventType type, string levelName, bool finished)
	{
	}

	public static void TrackGAEvent(EventManager.GAEventType type, string levelName, int val)
	{
	}

	public static void TrackGAEvent(EventManager.GAEventType type, MissionsManager.MissionType missionType, int missionValue, int levelID)
	{
	}

	public static void LogProgressionEvent(GAProgressionStatus status, int levelID)
	{
	}

	public static void LogProgressionMissionEvent(MissionsManager.MissionType missionType, GAProgressionStatus status)
	{
	}

	public static void LogProgressionLevelUpEvent()
	{
	}

	public static void LogResourcessEvent(EventManager.GACurrencyDef currency, GAResourceFlowType flowType, EventManager.ResourceItemType itemType, EventManager.ResourceItemID itemID, int amunt)
	{
	}

	public static void LogBusinessEvent()
	{
	}

	public static void SetCustomDimensionMusicSettings(bool musicOn)
	{
	}

	public static void SetCustomDimensionLevelTestAB(int value)
	{
	}

	/// <summary>
	/// Counts distinct level starts within one infoc session and logs the running count. A new
	/// session ID resets both the counter and the last level, so the first level of a session is
	/// logged as 1.
	/// </summary>
	public static void OnLevelStartAppsFlyerLogEvents()
	{
		if (EventManager.lastPlayedSesionID != BELNERENInfocCalls.infocSessionID)
		{
			EventManager.lastPlayedSesionID = BELNERENInfocCalls.infocSessionID;
			EventManager.currentStartedLevelsCounter = 0;
			EventManager.lastPlayedLevelID = -1;
		}
		// Back-to-back starts of the same level are not counted: starting levels 5, 5 and 6 in one
		// session logs counts 1 and 2, with nothing for the repeat. Going back to an earlier level
		// after a different one counts again.
		if (EventManager.lastPlayedLevelID != GameManager.Instance.currentLevelID)
		{
			EventManager.currentStartedLevelsCounter++;
			EventManager.lastPlayedLevelID = GameManager.Instance.currentLevelID;
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("session_number", EventManager.lastPlayedSesionID.ToString());
			parameters.Add("levels_started", EventManager.currentStartedLevelsCounter.ToString());
			AppsFlyerProvider.LogEvent("af_levels_started_per_sessions", parameters);
			if (PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log(string.Concat(new object[]
				{
					"[GalmeLor] APPSFLYER: af_levels_started_per_sessions, session_number = ",
					EventManager.lastPlayedSesionID,
					", currentStartedLevelsCounter = ",
					EventManager.currentStartedLevelsCounter
				}));
			}
		}
	}

	/// <summary>
	/// Checks milestones after a win, using the stored completed-level count. Each block tests its
	/// threshold and its flag, logs the event, then sets the flag so later wins skip it.
	/// </summary>
	public static void OnLevelWinAppsFlyerLogEvents()
	{
		int completedLevelsCount = GameDataManager.Instance.GetCompletedLevelsCount();
		// Needs exactly one completed level, so if the count is already above 1 when this first
		// runs, the tutorial event is never logged here.
		if (completedLevelsCount == 1 && GameDataManager.PlayerPrefsGetInt("AppsFlyerLogTutorial", 0, true, true) == 0)
		{
			if (PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] APPSFLYER: TrackTutorial");
			}
			AppsFlyerProvider.TrackTutorial(true, "one level completed");
			GameDataManager.PlayerPrefsSetInt("AppsFlyerLogTutorial", 1, true);
		}
		// Uses >= so a count that skips past a threshold still logs once. A count of 5 on a first
		// call logs both the 2-level and the 5-level events in one call.
		if (completedLevelsCount >= 2 && GameDataManager.PlayerPrefsGetInt("pm_af_af_2_levels_finished", 0, true, true) == 0)
		{
			if (PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] APPSFLYER: log: pm_af_af_2_levels_finished");
			}
			AppsFlyerProvider.LogEvent("pm_af_af_2_levels_finished", "two levels completed");
			GameDataManager.PlayerPrefsSetInt("pm_af_af_2_levels_finished", 1, true);
		}
		if (completedLevelsCount >= 5 && GameDataManager.PlayerPrefsGetInt("pm_af_af_5_levels_finished", 0, true, true) == 0)
		{
			if (PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] APPSFLYER: log: pm_af_af_5_levels_finished");
			}
			AppsFlyerProvider.LogEvent("pm_af_af_5_levels_finished", "four levels completed and play fifth");
			GameDataManager.PlayerPrefsSetInt("pm_af_af_5_levels_finished", 1, true);
		}
	}

	/// <summary>
	/// Shares the 5-levels key with the win path and logs it once four levels are completed and a
	/// later level fails. Whichever path reaches its threshold first logs the event, and the flag
	/// it sets stops the other.
	/// </summary>
	public static void OnLevelFailAppsFlyerLogEvents()
	{
		int completedLevelsCount = GameDataManager.Instance.GetCompletedLevelsCount();
		if (completedLevelsCount >= 4 && GameDataManager.PlayerPrefsGetInt("pm_af_af_5_levels_finished", 0, true, true) == 0)
		{
			if (PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] APPSFLYER: log: pm_af_af_5_levels_finished");
			}
			AppsFlyerProvider.LogEvent("pm_af_af_5_levels_finished", "four levels completed and play fifth");
			GameDataManager.PlayerPrefsSetInt("pm_af_af_5_levels_finished", 1, true);
		}
	}

	/// <summary>
	/// Logs player-level milestones at 3 and 5, each with an empty value. A jump from level 2 to
	/// level 6 logs both in one call.
	/// </summary>
	public static void LogAppsFlyerPlayerLevelEvents(int playerLevel)
	{
		if (playerLevel >= 3 && GameDataManager.PlayerPrefsGetInt("pm_af_af_player_level_3_achieved", 0, true, true) == 0)
		{
			AppsFlyerProvider.LogEvent("pm_af_af_player_level_3_achieved", string.Empty);
			GameDataManager.PlayerPrefsSetInt("pm_af_af_player_level_3_achieved", 1, true);
			if (PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] APPSFLYER: log: pm_af_af_player_level_3_achieved");
			}
		}
		if (playerLevel >= 5 && GameDataManager.PlayerPrefsGetInt("pm_af_af_player_level_5_achieved", 0, true, true) == 0)
		{
			AppsFlyerProvider.LogEvent("pm_af_af_player_level_5_achieved", string.Empty);
			GameDataManager.PlayerPrefsSetInt("pm_af_af_player_level_5_achieved", 1, true);
			if (PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] APPSFLYER: log: pm_af_af_player_level_5_achieved");
			}
		}
	}

	/// <summary>
	/// Starts at -1 so the first call sees a session change, unless the infoc session ID is also
	/// -1.
	/// </summary>
	private static int lastPlayedSesionID = -1;

	/// <summary>
	/// -1 means no level has been started yet in the current session; it is reset whenever the
	/// session changes.
	/// </summary>
	private static int lastPlayedLevelID = -1;

	/// <summary>
	/// Counts distinct level starts in the current session and is changed only by
	/// OnLevelStartAppsFlyerLogEvents.
	/// </summary>
	private static int currentStartedLevelsCounter;

	/// <summary>
	/// Selects the name pattern in TrackEvent; the last four values also use the level name.
	/// </summary>
	public enum EventType
	{
		main_menu_play,
		main_menu_settings,
		level_start,
		level_pass,
		LEVEL_START_FUNNEL_X,
		LEVEL_WON_FUNNEL_X
	}

	public enum GADimensionDef1
	{
		MusicSettings_On,
		MusicSettings_Off,
		AB_test_modernDesign,
		AB_test_classicDesign,
		AB_test_gameUpdate
	}

	public enum GADimensionDef2
	{
		test2
	}

	public enum GADimensionDef3
	{
		test3
	}

	/// <summary>
	/// Currency passed to LogResourcessEvent.
	/// </summary>
	public enum GACurrencyDef
	{
		energy,
		diamonds,
		exp
	}

	/// <summary>
	/// Event kinds taken by every TrackGAEvent overload.
	/// </summary>
	public enum GAEventType
	{
		GameLaunch,
		ScrMainMenu_PlayGame,
		ScrMainMenu_SettingsButton,
		ScrMainMenu_EnergyButton,
		ScrMainMenu_ChestButton,
		ScrMainMenu_PlayGameShowEnergy,
		ScrSettings_SMBack,
		ScrSettings_SMMusic,
		ScrSettings_SMSounds,
		ScrSettings_SMHints,
		ScrLevelStart_Start,
		ScrLevelStart_Back,
		ScrLevelStart_Energy,
		ScrLevelStart_Chest,
		LevelCompleted,
		ScrEndGame_Replay,
		ScrEndGame_Back,
		ScrEndGame_Energy,
		ScrEndGame_Chest,
		ScrEndGame_CollectMission,
		ScrEndGame_SkipMission,
		ScrEndGame_openChestAvailable,
		ScrEndGame_openChestTap,
		ScrPause_Menu,
		ScrPause_Restart,
		ScrPause_Resume,
		ScrPause_Chest,
		ScrEnergy_Back,
		ScrEnergy_Video_Tap,
		ScrEnergy_Video_Watched,
		ScrEnergy_Buy_Tap,
		ScrEnergy_Buy_Purchased,
		ScrEnergy_Infinite_Tap,
		ScrEnergy_Infinite_Purchased,
		ScrEnergy_Diamonds_Tap,
		ScrEnergy_Diamonds_Purchased,
		FunnelMicro,
		Crowns,
		Retention,
		Session,
		ScrRateMe_Safe_Yes,
		ScrRateMe_Safe_No,
		ScrRateMe_Unsafe_Yes,
		ScrRateMe_Unsafe_No,
		ScrMissionScreen_SkipMission,
		ScrMissionScreen_CollectMission,
		ScrMissionScreen_OpenChestAvailable,
		ScrMissionScreen_OpenChestTap,
		ScrMissionScreen_BackButton,
		MissionSystem_drawn,
		MissionSystem_done,
		MissionSystem_skip,
		MissionSystem_fail,
		MissionSystem_collect_EndScreen,
		MissionSystem_collect_MissionScreen,
		MissionSystem_collect_WithLevelUp
	}

	/// <summary>
	/// Item category passed to LogResourcessEvent together with a ResourceItemID.
	/// </summary>
	public enum ResourceItemType
	{
		IAP,
		ADS,
		Recorvery,
		Gameplay,
		Diamonds,
		Energy_Buy,
		mission,
		progression,
		level_up
	}

	/// <summary>
	/// Item identifier paired with a ResourceItemType in LogResourcessEvent.
	/// </summary>
	public enum ResourceItemID
	{
		Energy_Pack,
		Watch_Video,
		Wait_Time,
		Lost_Game,
		Energy_Buy,
		mission_complete,
		chest_bonus,
		crown_bonus,
		perfect_bonus,
		in_game_diamond_collect,
		level_up
	}
}
