/*
 * Builds analytics events for a ball game and passes each one to BELNERENProvider.SendEvent as an
 * event name plus a new string-to-string dictionary. Every event method except DancingBallPublic
 * first adds an "uptime" field holding the current Unix time in seconds. It then adds its own
 * fields, with enum arguments sent as their integer codes. Some values persist through
 * GameDataManager player prefs: the first-start flag, the first install time, per-level retry
 * counts, a session id and a revive count. GameShowStart and GameShowClose share static start-time
 * and new-user state, so GameShowStart has to run first for GameShowClose to report a real
 * duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything here is static, so startTime, newUserFlag and the public source and scene fields are
/// shared by every caller in the process.
/// </summary>
internal static class BELNERENInfocCalls
{
    /// <summary>
    /// Event names passed as the first argument of SendEvent. Each event method uses one of these;
    /// the gameshow name serves both start and close, and the mainmenu name serves every
    /// InterfaceClick method.
    /// </summary>
    public const string DANCINGBALL_GAMES_ACTIVE = "dancingball_games_active";
    public const string DANCINGBALL_GAMES_GAMESHOW = "dancingball_games_gameshow";
    public const string DANCINGBALL_GAMES_PUBLIC = "dancingball_games_public";
    public const string DANCINGBALL_GAMES_LEVELNUM = "dancingball_games_levelnum";
    public const string DANCINGBALL_GAMES_COMPLETE = "dancingball_games_complete";
    public const string DANCINGBALL_GAMES_UNLOCK = "dancingball_games_unlock";
    public const string DANCINGBALL_GAMES_GETLIFE = "dancingball_games_getlife";
    public const string DANCINGBALL_GAMES_GETDIAMONDS = "dancingball_games_getdiamonds";
    public const string DANCINGBALL_GAMES_SKINS = "dancingball_games_skins";
    public const string DANCINGBALL_GAMES_MISSON = "dancingball_games_misson";
    public const string DANCINGBALL_GAMES_REVIVE = "dancingball_games_revive";
    public const string DANCINGBALL_GAMES_PURCHASE = "dancingball_games_purchase";
    public const string DANCINGBALL_GAMES_ADS = "dancingball_games_ads";
    public const string DANCINGBALL_GAMES_CURRENCYCIRCULATION = "dancingball_games_currencycirculation";
    public const string DANCINGBALL_GAMES_MAINMENU = "dancingball_games_mainmenu";

    /// <summary>
    /// Unix epoch in UTC. Subtracting it from DateTime.UtcNow gives seconds since the epoch that do
    /// not depend on the device's time zone.
    /// </summary>
    static DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static int getUnixTimestamp()
    {
        // The int cast drops the fraction, so 1000.9 seconds past the epoch becomes 1000.
        return (int)((DateTime.UtcNow - epochStart).TotalSeconds);
    }

    public static void ServiceActive()
    {
        var parameters = new Dictionary<string, string>();
        {
            // uptime is the only field of the active event.
            parameters.Add("uptime", getUnixTimestamp().ToString());
        }
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_ACTIVE, parameters);
    }

    /// <summary>
    /// Integer codes sent in the type1 field, which tell the opening and closing game-show events
    /// apart.
    /// </summary>
    public enum GameShowMode
    {
        start = 1,
        close = 2,
    }

    /// <summary>
    /// Written by GameShowStart and read by GameShowClose. Until GameShowStart runs, startTime
    /// holds default(DateTime).
    /// </summary>
    static DateTime startTime;
    /// <summary>
    /// Stays 0 until GameShowStart stores the first-start flag in it. GameShowClose reports the
    /// same value, so both events of a pair agree.
    /// </summary>
    static int newUserFlag = 0;
    public static void GameShowStart()
    {
        // Local clock rather than UTC. It serves only as the baseline for survival_time, and
        // GameShowClose also uses DateTime.Now, so both ends are measured the same way.
        startTime = DateTime.Now;
        // FirstStartApp defaults to 1, so the first call on a device yields 1. The next line
        // stores 0, so every later GameShowStart yields 0.
        newUserFlag = GameDataManager.PlayerPrefsGetInt("FirstStartApp", 1, true, true);
        GameDataManager.PlayerPrefsSetInt("FirstStartApp", 0, true);
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("uptime", getUnixTimestamp().ToString());
            // The start event always reports survival_time 0; the close event carries the measured
            // duration.
            parameters.Add("survival_time", "0");
            parameters.Add("type1", ((int)GameShowMode.start).ToString());
            parameters.Add("firstplay", newUserFlag.ToString());
            BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GAMESHOW, parameters);
        }
    }

    public static void GameShowClose()
    {
        // Seconds since the last GameShowStart, fraction included. A start at 10:00:00 and a close
        // at 10:02:30.5 give 150.5, formatted with the current culture's decimal separator.
        double survivalTime = (DateTime.Now - startTime).TotalSeconds;
        var parameters = new Dictionary<string, string>();
        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("survival_time", survivalTime.ToString());
        parameters.Add("type1", ((int)GameShowMode.close).ToString());
        parameters.Add("firstplay", newUserFlag.ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GAMESHOW, parameters);
    }

    /// <summary>
    /// Returns 1 for 64-bit and 0 for 32-bit. When PROCESSOR_ARCHITECTURE is set, a value starting
    /// with x86 counts as 32-bit and any other value counts as 64-bit. When it is unset or empty,
    /// Environment.Is64BitOperatingSystem decides.
    /// </summary>
    private static int is64Bit()
    {
        // Variable to store the architecture value for the current system
        string architectureValue = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");

        // Verify that it is in fact a 64-bit system
        if (string.IsNullOrEmpty(architectureValue) ? !Environment.Is64BitOperatingSystem : architectureValue.Substring(0, 3) == "x86")
        {
            // Device is 32-bit
            return (0);
        }
        else
        {
            // Device is 64-bit
            return (1);
        }
    }
    /// <summary>
    /// Sends the device and install profile, which has no uptime field. The first call records the
    /// current Unix time as the install time, so every later call reports that same stored value.
    /// </summary>
    public static void DancingBallPublic()
    {
        // 0 is the read default and means no install time has been stored yet. The int read widens
        // into the long.
        long firstInstallTime = GameDataManager.PlayerPrefsGetInt("InfocFirstInstallTime", 0, true, true);
        if (firstInstallTime == 0)
        {
            firstInstallTime = getUnixTimestamp();
            // Cast back to int for storage. The value came from the int-returning
            // getUnixTimestamp, so the cast loses nothing.
            GameDataManager.PlayerPrefsSetInt("InfocFirstInstallTime", (int)firstInstallTime, true);
        }
        var parameters = new Dictionary<string, string>();
        // type, channel, child_channel and ver are fixed values written here, not read from the
        // device.
        parameters.Add("type", "Android");
        parameters.Add("channel", string.Empty);
        // The x86 field receives is64Bit's result, which is 1 on a 64-bit system and 0 otherwise.
        parameters.Add("x86", is64Bit().ToString());
        parameters.Add("child_channel", string.Empty);
        // The remaining fields come from Unity's Application and SystemInfo, PluginManager, and
        // PMNativeUtils. Their string results are stored as returned.
        parameters.Add("pkg_name", Application.identifier);
        parameters.Add("ver", "0");
        parameters.Add("mcc", PM.Utils.PMNativeUtils.GetMCC());
        parameters.Add("language_setting", Application.systemLanguage.ToString());
        parameters.Add("country_setting", PluginManager.GetDeviceLocalization());
        parameters.Add("brand", PluginManager.GetDeviceTypeString());
        parameters.Add("model", SystemInfo.deviceModel);
        // The advertising id from PMNativeUtils is what goes out under the user_id key.
        parameters.Add("user_id", PM.Utils.PMNativeUtils.GetAdvertisingId());
        parameters.Add("mnc", PM.Utils.PMNativeUtils.GetMNC());
        parameters.Add("installtime", firstInstallTime.ToString());
        parameters.Add("osver", SystemInfo.operatingSystem);
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_PUBLIC, parameters);
    }


    /// <summary>
    /// Key is the prefix, the level id and the mode joined with no separator, so level 12 with mode
    /// "dark" reads levelRetryInfocCount12dark. A key never written yields 0.
    /// </summary>
    public static int retryAmountForLevelID(int levelID, string gameMode)
    {
        return GameDataManager.PlayerPrefsGetInt("levelRetryInfocCount" + levelID + gameMode, 0, true, true);
    }
    /// <summary>
    /// Reads the current count and stores it plus one, so a fresh key goes from 0 to 1.
    /// </summary>
    public static void retryAmountIncreaseForLevelID(int levelID, string gameMode)
    {
        GameDataManager.PlayerPrefsSetInt("levelRetryInfocCount" + levelID + gameMode, retryAmountForLevelID(levelID, gameMode) + 1, true);
    }

    /// <summary>
    /// Session id kept in player prefs under InfocSessionID. Reading before any write returns 0,
    /// and nothing in this class changes it, so callers set it.
    /// </summary>
    public static int infocSessionID
    {
        get
        {
            return GameDataManager.PlayerPrefsGetInt("InfocSessionID", 0, true, true);
        }
        set
        {
            GameDataManager.PlayerPrefsSetInt("InfocSessionID", value, true);
        }
    }




    /// <summary>
    /// Sends per-level play data. Every value, including the session number, comes from the caller;
    /// ints are converted with ToString and strings are stored as given.
    /// </summary>
    public static void LevelData(int level, string level_name, string level_mode, int player_level, string ball_name, string hat_name, int score, int perfect_streaks, int musics, int revives, int session)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
       
        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("level_mode", level_mode);
        parameters.Add("player_level", player_level.ToString());
        parameters.Add("ball_name", ball_name);
        parameters.Add("hat_name", hat_name);
        parameters.Add("score", score.ToString());
        parameters.Add("perfect_streaks", perfect_streaks.ToString());
        parameters.Add("musics", musics.ToString());
        parameters.Add("revives", revives.ToString());
        parameters.Add("session", session.ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_LEVELNUM, parameters);
    }

    /// <summary>
    /// Level completion event. The misson argument goes out under the key mission.
    /// </summary>
    public static void LevelComplete(int level, string level_name, string level_mode, int player_level, int times, int misson)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        

        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("level_mode", level_mode);
        parameters.Add("player_level", player_level.ToString());
        parameters.Add("times", times.ToString());
        parameters.Add("mission", misson.ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_COMPLETE, parameters);
    }


    /// <summary>
    /// Codes sent as the scene field of LevelUnlock.
    /// </summary>
    public enum LevelUnlockScene
    {
        next_classical_mode = 1,
        dark_mode = 2,
    }

    /// <summary>
    /// Codes sent as the action field of LevelUnlock.
    /// </summary>
    public enum LevelUnlockAction
    {
        display_interface = 1,
        unlock_temporary_click = 2,
        unlock_by_finish_level = 3,
    }

    /// <summary>
    /// The action and scene enums are sent as their integer codes, so next_classical_mode is sent
    /// as 1 and unlock_by_finish_level as 3.
    /// </summary>
    public static void LevelUnlock(int level, string level_name, string level_mode, int player_level, LevelUnlockAction action, LevelUnlockScene scene)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
       

        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("level_mode", level_mode);
        parameters.Add("player_level", player_level.ToString());
        parameters.Add("action", ((int)action).ToString());
        parameters.Add("scene", ((int)scene).ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_UNLOCK, parameters);
    }


    /// <summary>
    /// Codes sent as the source field of GetLives.
    /// </summary>
    public enum GetLivesSource
    {
        main_page = 1,
        begin_level = 2,
    }
    public enum GetLivesAction
    {
        display_interface = 1,
        close_click = 2,
        watch_video_click = 3,
        pack_50_balls_click = 4,
        pack_infinite_click = 5,
    }
    /// <summary>
    /// Starts at main_page and is public for callers to store and read. GetLives takes its source
    /// from its parameter, not from this field.
    /// </summary>
    static public GetLivesSource getLivesSource = GetLivesSource.main_page;
    /// <summary>
    /// Lives screen event. Level fields come from the caller, and source and action go out as
    /// integer codes, so watch_video_click from begin_level sends source 2, action 3.
    /// </summary>
    public static void GetLives(int level, string level_name, int player_level, GetLivesSource source, GetLivesAction action)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        

        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("player_level", player_level.ToString());
        parameters.Add("source", ((int)source).ToString());
        parameters.Add("action", ((int)action).ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GETLIFE, parameters);
    }

    /// <summary>
    /// Codes sent as the source field of GetDiamonds.
    /// </summary>
    public enum GetDiamondsSource
    {
        main_page = 1,
        lives_page = 2,
        mission_page = 3,
        skin_page = 4,
        result_page = 5,
    }
    public enum GetDiamondsAction
    {
        display_interface = 1,
        return_click = 2,
        small_diamond_box_click = 3,
        medium_diamond_box_click = 4,
        large_diamond_box_click = 5,
    }
    /// <summary>
    /// Starts at main_page and is public for callers. GetDiamonds reads its source from its
    /// parameter, not from this field.
    /// </summary>
    static public GetDiamondsSource getDiamondsSource = GetDiamondsSource.main_page;
    public static void GetDiamonds(int level, string level_name, int player_level, int number, GetDiamondsSource source, GetDiamondsAction action)
    {

        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        

        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("player_level", player_level.ToString());
        // The number argument is sent under the key getnumber.
        parameters.Add("getnumber", number.ToString());
        parameters.Add("source", ((int)source).ToString());
        parameters.Add("action", ((int)action).ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GETDIAMONDS, parameters);
    }


    /// <summary>
    /// Skin screen event. Every value comes from the caller; ints are converted with ToString and
    /// strings are stored as given.
    /// </summary>
    public static void SkinInterfaceData(int level, string level_name, int player_level, string ball_name, string hat_name, string ball_number, string hat_number)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());


        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("player_level", player_level.ToString());
        parameters.Add("ball_name", ball_name);
        parameters.Add("hat_name", hat_name);
        // ball_number and hat_number are already strings, so ToString returns them as they are.
        // Calling it on a null argument throws, so both must be non-null.
        parameters.Add("ball_number", ball_number.ToString());
        parameters.Add("hat_number", hat_number.ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_SKINS, parameters);
    }




    public enum MissionsSystemScene
    {
        main_page = 1,
        result_page = 2,
        enter_at_result_page = 3,
        pause_scene = 4,
    }
    /// <summary>
    /// Starts at main_page and is public for callers. MissionsSystem uses its scene parameter
    /// instead.
    /// </summary>
    static public MissionsSystemScene missionsSystemScene = MissionsSystemScene.main_page;
    public enum MissionsSystemAction
    {
        display_interface = 1,
        collect_diamond = 2,
        skip_mission = 3,
        open_chest = 4,
    }
    /// <summary>
    /// Each member's code equals its suffix, so complete_3 is sent as mission_complete 3.
    /// </summary>
    public enum MissionsSystemComplete
    {
        complete_0 = 0,
        complete_1 = 1,
        complete_2 = 2,
        complete_3 = 3,
        complete_4 = 4,
    }
    /// <summary>
    /// Sends scene, mission_complete and action as integer codes next to the caller's level fields.
    /// </summary>
    public static void MissionsSystem(int level, string level_name, int player_level, MissionsSystemScene scene, MissionsSystemComplete mission_complete, MissionsSystemAction action)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());


        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("player_level", player_level.ToString());
        parameters.Add("scene", ((int)scene).ToString());
        parameters.Add("mission_complete", ((int)mission_complete).ToString());
        parameters.Add("action", ((int)action).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MISSON, parameters);
    }


    /// <summary>
    /// Codes sent as the action field of Revive.
    /// </summary>
    public enum ReviveAction
    {
        arrive_checkpoint = 1,
        display_interface = 2,
        close_btn = 3,
        continue_btn = 4,
    }

    /// <summary>
    /// Reads the revive count stored under InfocRevive. With IncreaseReviveTimes and
    /// ClearReviveTimes it forms a counter that persists across sessions until a caller clears it.
    /// </summary>
    public static int GetReviveTimes()
    {
        return GameDataManager.PlayerPrefsGetInt("InfocRevive");
    }

    public static void IncreaseReviveTimes()
    {
        // Read then write. Starting from a cleared value, two calls leave the count at 2.
        GameDataManager.PlayerPrefsSetInt("InfocRevive", GetReviveTimes() + 1);
    }

    public static void ClearReviveTimes()
    {
        // Writes 0, so the next IncreaseReviveTimes stores 1.
        GameDataManager.PlayerPrefsSetInt("InfocRevive", 0);
    }

    /// <summary>
    /// revive_time is the caller's argument. The stored InfocRevive counter is not read here.
    /// </summary>
    public static void Revive(int level, string level_name, string level_mode, ReviveAction action, int revive_time)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
       

        parameters.Add("level", level.ToString());
        parameters.Add("level_name", level_name);
        parameters.Add("level_mode", level_mode);
        parameters.Add("action", ((int)action).ToString());
        parameters.Add("revive_time", revive_time.ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_REVIVE, parameters);
    }


    /// <summary>
    /// Codes sent as the item field of Purchase. empty (0) covers events with no specific item.
    /// </summary>
    public enum PurchaseItem
    {
        empty = 0,
        lives_50 = 1,
        lives_inf = 2,
        small_diamond_pack = 3,
        medium_diamond_pack = 4,
        large_diamond_pack = 5,
        small_hearts_box = 6,
        medium_hearts_box = 7,
        large_hearts_box = 8,
        lives_30 = 9,
        lives_10 = 10,
    }
    public enum PurchaseAction
    {
        display = 1,
        click = 2,
        success = 3,
        fail = 4,
    }
    /// <summary>
    /// order_time is an int passed through unchanged. remark, order_token and order_signature go
    /// into the event as given.
    /// </summary>
    public static void Purchase(PurchaseItem item, PurchaseAction action, string remark, int order_time, string order_token, string order_signature)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
       

        parameters.Add("item", ((int)item).ToString());
        parameters.Add("action", ((int)action).ToString());
        parameters.Add("remark", remark);
        parameters.Add("order_time", order_time.ToString());
        parameters.Add("order_token", order_token);
        parameters.Add("order_signature", order_signature);

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_PURCHASE, parameters);
    }


    /// <summary>
    /// Codes sent as the scene field of Ads; empty (0) is scene code 0.
    /// </summary>
    public enum AdsScene
    {
        empty = 0,
        end_of_level = 1,
        temp_unlock_level = 2,
        get_free_hp = 3,
        revive = 4,
        skip_mission = 5,
        get_hp_in_ball_store = 6,
        get_hearts_in_heart_store = 7,
    }
    public enum AdsType
    {
        empty = 0,
        interstitial = 1,
        reward_video = 2,
    }
    public enum AdsAction
    {
        empty = 0,
        ad_request = 1,
        ad_available = 2,
        succes_show = 3,
        fail_show = 4,
        click_add = 5,
        belated_ads_scene = 6,
    }
    /// <summary>
    /// remark and errorcode are optional, defaulting to an empty string and 0, so a call without
    /// them still sends both keys.
    /// </summary>
    public static void Ads(AdsScene scene, AdsType ad_type, AdsAction action, bool commercial, int ad_times, string remark = "", int errorcode = 0)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());

        parameters.Add("scene", ((int)scene).ToString());
        parameters.Add("ad_type", ((int)ad_type).ToString());
        parameters.Add("action", ((int)action).ToString());
        // bool.ToString gives "True" or "False", so this field arrives as text, not as 1 or 0 like
        // the enum fields.
        parameters.Add("commercial", commercial.ToString());
        parameters.Add("ad_times", ad_times.ToString());
        parameters.Add("remark", remark);
        parameters.Add("errorcode", errorcode.ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_ADS, parameters);
    }



    /// <summary>
    /// Codes sent as the action field of CurrencyCirculation.
    /// </summary>
    public enum CurrencyCirculationAction
    {
        none = 0,
        produce = 1,
        consume = 2,
    }
    public enum CurrencyCirculationProduceSource
    {
        none = 0,
        old_gamers = 1,
        level_achievement = 2,
        diamond_in_level = 3,
        mission_finish = 4,
        four_mission_finish = 5,
        diamond_packPurchase = 6,
    }
    public enum CurrencyCirculationConsumeSource
    {
        none = 0,
        purchase_ball = 1,
        purchase_hat = 2,
    }



    /// <summary>
    /// Both source codes are sent on every event, so a caller passes none (0) for the one that does
    /// not apply. A produce of 50 diamonds from mission_finish sends action 1, number 50,
    /// produce_source 4, consume_source 0.
    /// </summary>
    public static void CurrencyCirculation(CurrencyCirculationAction action, int number, CurrencyCirculationProduceSource produce_source, CurrencyCirculationConsumeSource consume_source)
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());

        parameters.Add("action", ((int)action).ToString());
        parameters.Add("number", number.ToString());
        parameters.Add("produce_source", ((int)produce_source).ToString());
        parameters.Add("consume_source", ((int)consume_source).ToString());

        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_CURRENCYCIRCULATION, parameters);
    }

    /// <summary>
    /// Top-level menu choices, sent as the action field of the mainmenu event.
    /// </summary>
    public enum MainMenuAction
    {
        none = 0,
        levels = 1,
        skins = 2,
        lives = 3,
        diamonds = 4,
        missions = 5,
        setting = 6,
    }
    /// <summary>
    /// Settings entries, sent as the setting_action field of the mainmenu event.
    /// </summary>
    public enum MainMenuSettingsAction
    {
        none = 0,
        restorePurchase = 1,
        music = 2,
        sounds = 3,
        language = 4,
        leaderboards = 5,
        tutorial = 6,
    }
    /// <summary>
    /// Each InterfaceClick method builds the same three fields, varying only the two codes. Levels
    /// sends action 1 with setting_action 0.
    /// </summary>
    public static void InterfaceClickLevels()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.levels).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickSkins()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.skins).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickLives()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.lives).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickDiamonds()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.diamonds).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickMissions()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.missions).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }


    /// <summary>
    /// The settings button itself is a top-level choice, so it sends action 6 with setting_action
    /// none (0).
    /// </summary>
    public static void InterfaceClickSettings()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.setting).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    /// <summary>
    /// From here on action is none and setting_action carries the choice, so restore purchase sends
    /// action 0, setting_action 1.
    /// </summary>
    public static void InterfaceClickRestorePurchase()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.none).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.restorePurchase).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickMusic()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.none).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.music).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickSounds()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.none).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.sounds).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickLanguage()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.none).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.language).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    public static void InterfaceClickLeaderboards()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.none).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.leaderboards).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }
    /// <summary>
    /// Last settings entry: action 0, setting_action 6.
    /// </summary>
    public static void InterfaceClickTutorial()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("uptime", getUnixTimestamp().ToString());
        parameters.Add("action", ((int)MainMenuAction.none).ToString());
        parameters.Add("setting_action", ((int)MainMenuSettingsAction.tutorial).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, parameters);
    }

}
