/*
 * Keeps a board of missions for the player, fills it by random draw, counts gameplay reports
 * against each mission, and pays diamonds and experience when missions are collected. The nested
 * ActiveMission class holds one mission's state and decides completion. The manager feeds it
 * reports through AddMissionCounter or SetMissionCounter, which pass the current level ID so
 * per-level missions ignore play in other levels. The board round-trips through a ';'- and
 * '|'-separated string written by SaveMissionsData and read back in PrepareRandomMissions.
 * Per-type and per-level ladder indices in PlayerPrefs make each new draw of a mission ask for
 * more. Experience and player level are cached in ObscuredInt fields that use -1 for not yet
 * loaded, and are reloaded when saved data is replaced.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine.UI;
using ZenroraExponeaLib;

/// <summary>
/// Reached through the lazy Instance accessor. The serialized missionBoardController must be
/// assigned, because Start and nearly every save or payout path call into it.
/// </summary>
public class MissionsManager : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance on first successful lookup; stays null while no MissionsManager exists in
    /// the loaded scene.
    /// </summary>
    private static MissionsManager instance = null;
    /// <summary>
    /// Raised only by InvokeLevelUpEvent, which checks for null first so it can fire with no
    /// subscribers.
    /// </summary>
    public System.Action OnPlayerLevelUp;

    /// <summary>
    /// Each value's integer is an index into missionParameters, missionDescriptionKeys and
    /// missionDescription. It is also written into saved mission strings and PlayerPrefs keys, so
    /// reordering or inserting values changes the meaning of existing saves. COUNT is used as the
    /// exclusive upper bound when a type is drawn at random.
    /// </summary>
    public enum MissionType
    {
        Finish_Level_X_for_at_least_Y_percent,				    // 0
        Get_exctatly_X_crowns_in_level_Y,					        // 1
        Turn_down_music_in_settings_and_finish_level_Y,			  // 2
        Make_at_least_combo_Y_in_level_X,					        // 3
        Make_X_turns_in_total,								            // 4
        Travel_X_tiles_in_total,							            // 5
        Make_X_perfect_gold_taps_in_total,					        // 6
        Make_X_bad_red_taps_in_total,						            // 7
        Make_X_medium_orange_taps_in_total,					        // 8
        Make_X_jumps_in_total,								            // 9
        Make_X_teleports_in_total,							          // 10  
        Finish_level_extreme_X_for_at_least_Y_percent,		    // 11  
        Make_at_least_combo_Y_in_level_extreme_X,			      // 12  
		    COUNT       
    };

    /// <summary>
    /// Tuning for one mission type: the ladder of target values handed out on successive draws,
    /// plus the scope and the rule used to judge the counter. With the step constructor, a ladder
    /// keeps growing past its last entry by a fixed amount.
    /// </summary>
    private class MissionParameters
    {
        public int[] missionValues;
        public bool isInfinite;
        public int infiniteStep;
        public MissionScope missionScope;
        public TriggerType triggerType;

        public MissionParameters(int[] values, MissionScope scope, TriggerType trigger_Type)
        {
            missionValues = values;
            isInfinite = false;
            infiniteStep = 0;
            missionScope = scope;
            triggerType = trigger_Type;
        }

        /// <summary>
        /// Constructor for ladders that continue past their last listed value, adding step for each
        /// further draw.
        /// </summary>
        public MissionParameters(int[] values, int step, MissionScope scope, TriggerType trigger_Type)
        {
            missionValues = values;
            isInfinite = true;
            infiniteStep = step;
            missionScope = scope;
            triggerType = trigger_Type;
        }

        /// <summary>
        /// Returns the listed value while the index is inside the array, and otherwise extends from
        /// the last entry by infiniteStep per extra step. For the turns ladder (8 values ending at
        /// 500, step 100), index 7 gives 500, index 8 gives 500 + 100 * 1 = 600, and index 10 gives
        /// 500 + 100 * 3 = 800. With the first constructor infiniteStep is 0, so every index past
        /// the end repeats the last value.
        /// </summary>
        public int GetMissionValueForIndex(int index)
        {
            if (missionValues.Length > index)
            {
                return missionValues[index];
            }
            else
            {
                return missionValues[missionValues.Length - 1] + infiniteStep * (index + 1 - missionValues.Length);
            }
        }
    }
    /// <summary>
    /// Holds one entry per MissionType in enum order, read by integer mission ID. The percent and
    /// combo ladders hold percentages. GetMissionValueForMissionPerLevel turns combo percentages
    /// into combo counts for the chosen level. Global ladders built with a step value never run
    /// out.
    /// </summary>
    MissionParameters[] missionParameters = new MissionParameters[]
    {
		new MissionParameters(new int[]{20, 40, 60, 80, 100}, MissionScope.perLevel, TriggerType.exactlyOrBiggerThan),     // 0. Finish_Level_X_for_at_least_Y_percent
		new MissionParameters(new int[]{3}, MissionScope.perLevel, TriggerType.exactly),                                  // 1. Get_exctatly_X_crowns_in_level_Y
		new MissionParameters(new int[]{1}, MissionScope.perLevel, TriggerType.exactly),                                  // 2. Turn_down_music_in_settings_and_finish_level_Y
		new MissionParameters(new int[]{20, 40, 60, 80, 100}, MissionScope.perLevel, TriggerType.exactlyOrBiggerThan),    // 3. Make_at_least_combo_Y_in_level_X
		new MissionParameters(new int[]{60, 120, 180, 240, 300, 360, 420, 500}, 100, MissionScope.global, TriggerType.exactlyOrBiggerThan),				// 4. Make_X_turns_in_total
		new MissionParameters(new int[]{300, 500, 700, 900, 1100, 1300, 1500, 1700}, 200, MissionScope.global, TriggerType.exactlyOrBiggerThan),			// 5. Travel_X_tiles_in_total
		new MissionParameters(new int[]{5, 10, 20, 30, 40, 50, 60, 80, 100}, 50, MissionScope.global, TriggerType.exactlyOrBiggerThan),				    // 6. Make_X_perfect_gold_taps_in_total
		new MissionParameters(new int[]{5, 10, 20, 30, 40, 50, 60, 80, 100}, 50, MissionScope.global, TriggerType.exactlyOrBiggerThan),					  // 7. Make_X_bad_red_taps_in_total
		new MissionParameters(new int[]{5, 10, 20, 30, 40, 50, 60, 80, 100}, 50, MissionScope.global, TriggerType.exactlyOrBiggerThan),					  // 8. Make_X_medium_orange_taps_in_total
		new MissionParameters(new int[]{5, 10, 20, 30, 40, 50, 60, 80, 100}, 50, MissionScope.global, TriggerType.exactlyOrBiggerThan),					// 9. Make_X_jumps_in_total
		new MissionParameters(new int[]{5, 10, 20, 30, 40, 50, 60, 80, 100}, 50, MissionScope.global, TriggerType.exactlyOrBiggerThan),					// 10. Make_X_teleports_in_total
		new MissionParameters(new int[]{20, 40, 60, 80, 100}, MissionScope.perLevel, TriggerType.exactlyOrBiggerThan),   							 // 11. Finish_level_extreme_X_for_at_least_Y_percent
		new MissionParameters(new int[]{20, 40, 60, 80, 100}, MissionScope.perLevel, TriggerType.exactlyOrBiggerThan),								         // 12. Make_at_least_combo_Y_in_level_extreme_X
    };
    /// <summary>
    /// Index into currentActiveMissions of the mission that UnlockMissionByVideoAd and
    /// GetMissionToUnlockByVideoAdName act on. It is set from outside before those calls.
    /// </summary>
    public int missionToUnlockByVideoAd;

    /// <summary>
    /// Kinds of gameplay report passed to AddMissionCounter and SetMissionCounter. ApplyAddCounter
    /// maps each kind to the single mission type, or the normal and extreme pair, that it can
    /// advance.
    /// </summary>
    public enum CounterType
    {
        tapPerfect,
        tapGood,
        tabBad,
        combo,
        turn,
        brick,
        jump,
        crowns,
        finishPercent,
        winWithoutMusic,
        teleport,
        COUNT
    };

    /// <summary>
    /// perLevel missions carry a level ID and accept reports only while that level is the current
    /// one. global missions use level ID -1 and accept reports from any level.
    /// </summary>
    public enum MissionScope
    {
        perLevel,
        global
    };
    /// <summary>
    /// Selects how CheckIfIsDone compares the counter with the trigger value.
    /// </summary>
    public enum TriggerType
    {
        exactly,
        exactlyOrBiggerThan,
        exactlyOrLowerThan
    };
    /// <summary>
    /// One mission on the board, with its progress. isDone means the target was reached or the
    /// mission was skipped. isCollected means its reward was paid. isSkipped marks a mission
    /// completed by video, which the collection checks and reward totals leave out.
    /// </summary>
    [System.Serializable]
    public class ActiveMission
    {
        public MissionType type;
        public int triggerValue;
        public bool isDone;
        public bool isCollected;
        public bool isSkipped;
        public int levelID;
        public int counter;
        public MissionScope missionScope;
        public TriggerType triggerType;
        /// <summary>
        /// Diamonds paid on collection. The field is not written by GetDataString, so missions
        /// rebuilt from saved data always start with 25.
        /// </summary>
        public int reward = 25;

        /// <summary>
        /// Per-level constructor: scope is forced to perLevel whatever scope the type has in
        /// missionParameters.
        /// </summary>
        public ActiveMission(MissionType missionType, int val, int level_ID, TriggerType trigger_Type)
        {
            type = missionType;
            triggerValue = val;
            isDone = false;
            isCollected = false;
            levelID = level_ID;
            counter = 0;
            missionScope = MissionScope.perLevel;
            triggerType = trigger_Type;
        }
        /// <summary>
        /// Global constructor; levelID -1 marks that no level is attached.
        /// </summary>
        public ActiveMission(MissionType missionType, int val, TriggerType trigger_Type)
        {
            type = missionType;
            triggerValue = val;
            isDone = false;
            isCollected = false;
            levelID = -1;
            counter = 0;
            missionScope = MissionScope.global;
            triggerType = trigger_Type;
        }
        /// <summary>
        /// Parses the nine ';'-separated fields written by GetDataString, in the same order. A
        /// parse failure or a short string is logged rather than thrown. The fields read so far
        /// stay set and the rest keep their defaults, so an eight-field string keeps everything
        /// except isSkipped, which stays false.
        /// </summary>
        public ActiveMission(string data)
        {
            string[] dataTab = data.Split(';');
            try
            {
                type = (MissionType)int.Parse(dataTab[0]);
                triggerValue = int.Parse(dataTab[1]);
                isDone = bool.Parse(dataTab[2]);
                isCollected = bool.Parse(dataTab[3]);
                levelID = int.Parse(dataTab[4]);
                counter = int.Parse(dataTab[5]);
                missionScope = (MissionScope)int.Parse(dataTab[6]);
                triggerType = (TriggerType)int.Parse(dataTab[7]);
                isSkipped = bool.Parse(dataTab[8]);
            }
            catch (Exception ex)
            {
                Debug.LogError("___MissionsManager___ ActiveMission constructor Exception " + ex.Message + ", data = " + data + ", dataTab.Length = " + dataTab.Length);
            }
        }

        /// <summary>
        /// Sample output for a global turns mission: "4;120;False;False;-1;30;1;1;False". Enums are
        /// written as integers and booleans in the True/False form that bool.Parse reads back. The
        /// field order must match the string constructor.
        /// </summary>
        public string GetDataString()
        {
            return ((int)type) + ";" + triggerValue + ";" + isDone + ";" + isCollected + ";" + levelID + ";" + counter + ";" + ((int)missionScope) + ";" + ((int)triggerType) + ";" + isSkipped;
        }

        /// <summary>
        /// True for the two extreme-mode mission types; sent with every tracked mission event.
        /// </summary>
        public bool IsExtreme
        {
            get
            {
                return (type == MissionType.Finish_level_extreme_X_for_at_least_Y_percent ||
                type == MissionType.Make_at_least_combo_Y_in_level_extreme_X);
            }
        }

        /// <summary>
        /// Fetches the localized template by the key at the mission type's index and fills in the
        /// placeholders. Per-level missions also get the translated level name; global missions
        /// substitute only the value.
        /// </summary>
        public string GetTranslatedDescription()
        {
            switch (missionScope)
            {
                case MissionScope.perLevel:
                    return Translator.GetValidatedString(missionDescriptionKeys[(int)type]).Replace(levelPlaceholder, LevelManager.Instance.GetLevelInfoWithID(levelID).levelNameTranslated).Replace(valuePlaceholder, triggerValue.ToString());
                case MissionScope.global:
                    return Translator.GetValidatedString(missionDescriptionKeys[(int)type]).Replace(valuePlaceholder, triggerValue.ToString());
                default:
                    Debug.LogError("[GalmeLor] Assert error: ActiveMission.GetTranslatedDescription; missionScope = " + missionScope);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same substitution over the built-in English templates, using the untranslated level
        /// name. This text is sent with tracked mission events and printed in debug logs.
        /// </summary>
        public string GetDescription()
        {
            switch (missionScope)
            {
                case MissionScope.perLevel:
                    return missionDescription[(int)type].Replace(levelPlaceholder, LevelManager.Instance.GetLevelName(levelID)).Replace(valuePlaceholder, triggerValue.ToString());
                case MissionScope.global:
                    return missionDescription[(int)type].Replace(valuePlaceholder, triggerValue.ToString());
                default:
                    Debug.LogError("[GalmeLor] Assert error: ActiveMission.GetDescription; missionScope = " + missionScope);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Advances this mission only if the report matches both its level and its type. A perLevel
        /// mission ignores reports from other levels, and the switch then returns for any counter
        /// kind that does not belong to this type. Combo and finish-percent reports reach the
        /// extreme variants only while hard mode is on. hardSet replaces the counter; otherwise val
        /// is added.
        /// </summary>
        public void ApplyAddCounter(CounterType counterType, int val, int _levelID, bool hardSet)
        {

            // Level filter comes first; global missions are not filtered here because their scope
            // is not perLevel.
            if ((missionScope == MissionScope.perLevel) && (levelID != _levelID))
            {
                // A no-music win reported for a different level is logged as an error before being
                // ignored.
                if (counterType == CounterType.winWithoutMusic)
                {
                    Debug.LogError("K...: missionScope = " + missionScope + ", levelID = " + levelID + ", _levelID = " + _levelID);
                }

                return;
            }
            switch (counterType)
            {
                case CounterType.tapPerfect:
                    if (type != MissionType.Make_X_perfect_gold_taps_in_total)
                        return;
                    break;
                case CounterType.tapGood:
                    if (type != MissionType.Make_X_medium_orange_taps_in_total)
                        return;
                    break;
                case CounterType.tabBad:
                    if (type != MissionType.Make_X_bad_red_taps_in_total)
                        return;
                    break;
                // Passes for the normal combo mission in either mode, and for the extreme combo
                // mission only when hard mode is on.
                case CounterType.combo:
                    if (type != MissionType.Make_at_least_combo_Y_in_level_X && 
                        (type != MissionType.Make_at_least_combo_Y_in_level_extreme_X || GameManager.Instance.UseHardMode == false))
                        return;
                    break;
                case CounterType.turn:
                    if (type != MissionType.Make_X_turns_in_total)
                        return;
                    break;
                case CounterType.brick:
                    if (type != MissionType.Travel_X_tiles_in_total)
                        return;
                    break;
                case CounterType.crowns:
                    if (type != MissionType.Get_exctatly_X_crowns_in_level_Y)
                        return;
                    break;
                // Same pairing as combo: the normal percent mission always passes, and the extreme
                // one needs hard mode.
                case CounterType.finishPercent:
                    if (type != MissionType.Finish_Level_X_for_at_least_Y_percent &&
                        (type != MissionType.Finish_level_extreme_X_for_at_least_Y_percent || GameManager.Instance.UseHardMode == false))
                        return;
                    break;
                case CounterType.winWithoutMusic:
                    if (type != MissionType.Turn_down_music_in_settings_and_finish_level_Y)
                        return;
                    break;
                case CounterType.jump:
                    if (type != MissionType.Make_X_jumps_in_total)
                        return;
                    break;
                case CounterType.teleport:
                    if (type != MissionType.Make_X_teleports_in_total)
                        return;
                    break;
                default:
                    break;
            }

            // Example: a turns mission at 55 of 60 that gets val 1 through AddMissionCounter
            // becomes 56. The same mission given val 58 through SetMissionCounter becomes 58.
            if (hardSet)
            {
                counter = val;
            }
            else
            {
                counter += val;
            }
            CheckIfIsDone();
        }

        /// <summary>
        /// Marks the mission done when its counter meets the trigger rule. For the two bounded
        /// rules the counter is clamped to the trigger value, so a turns mission with trigger 60
        /// that jumps to 63 stores 60 and progress never reads past 100%. With the exactly rule, a
        /// hard-set counter of 2 against a trigger of 3 stays open, and a later set to 3 completes
        /// it.
        /// </summary>
        private void CheckIfIsDone()
        {
            switch (triggerType)
            {
                case TriggerType.exactly:
                    if (counter == triggerValue)
                    {
                        isDone = true;
                    }
                    break;
                case TriggerType.exactlyOrBiggerThan:
                    if (counter >= triggerValue)
                    {
                        counter = triggerValue;
                        isDone = true;
                    }
                    break;
                case TriggerType.exactlyOrLowerThan:
                    if (counter <= triggerValue)
                    {
                        counter = triggerValue;
                        isDone = true;
                    }
                    break;
                default:
                    break;
            }
            // Runs after every accepted report, done or not, so a mission reads as uncollected
            // again whenever it receives progress.
            isCollected = false;
        }

        /// <summary>
        /// Percentage toward the trigger, truncated: 45 of 60 gives 75. The other trigger rules
        /// have no partial progress and report 0.
        /// </summary>
        public int GetMissionProgress()
        {
            if (triggerType == TriggerType.exactlyOrBiggerThan)
            {
                return (int)(counter / (float)triggerValue * 100);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Counter text such as "45/60" for the bounded-above rule; empty for the other rules,
        /// which have no partial progress.
        /// </summary>
        public string GetMissionProgressString()
        {
            if (triggerType == TriggerType.exactlyOrBiggerThan)
            {
                return counter + "/" + triggerValue;
            }
            else
            {
                return string.Empty;
            }
        }
    }



    public MissionsBoardController missionBoardController;

    public bool editorMissionManagerDebug;

    /// <summary>
    /// Board size. PrepareRandomMissions allocates currentActiveMissions with this length and reads
    /// back exactly this many saved entries.
    /// </summary>
    public static int constMissionsCount = 4;
    /// <summary>
    /// The board. Entries are rebuilt by PrepareRandomMissions and reordered after a fresh draw.
    /// CollectMission uses the same index for the board controller's missionFrames and
    /// gameOverMissionFrames.
    /// </summary>
    public ActiveMission[] currentActiveMissions;


    /// <summary>
    /// Translation keys, one per MissionType in enum order; GetTranslatedDescription indexes this
    /// array by the mission type's integer.
    /// </summary>
    private static string[] missionDescriptionKeys = {  "GetToIn",      //0
                                                        "GetCrownsIn",  //1
                                                        "FinishWithoutMusic",     //2
                                                        "MakeAComboIn",    //3
                                                        "MakeTurns",    //4
                                                        "TravelTiles",  //5
                                                        "MakePerfectTaps",    //6
                                                        "MakeBadTaps",    //7
                                                        "MakeMediumTaps",    //8
                                                        "MakeJumps",    //9
                                                        "MakeTeleports",     //10
                                                        "GetToInExtreme",   //11
                                                        "MakeAComboInExtreme"};   //12
    /// <summary>
    /// English templates in the same enum order, used by GetDescription. The _VALUE_ and
    /// _LEVEL_NAME_ tokens are replaced with the trigger value and the level name.
    /// </summary>
    private static string[] missionDescription = {"Get to _VALUE_% in \"_LEVEL_NAME_\"",
                                                  "Get _VALUE_ crowns in \"_LEVEL_NAME_\"", 
                                                  "Finish \"_LEVEL_NAME_\" without music",
                                                  "Make a combo _VALUE_ in \"_LEVEL_NAME_\"", 
                                                  "Make _VALUE_ turns",
                                                  "Travel _VALUE_ tiles", 
                                                  "Make _VALUE_ perfect (gold) taps", 
                                                  "Make _VALUE_ bad (red) taps", 
                                                  "Make _VALUE_ medium (orange) taps", 
                                                  "Make _VALUE_ jumps", 
                                                  "Make _VALUE_ teleports",
                                                  "Get to _VALUE_% in extreme \"_LEVEL_NAME_\"",
                                                  "Make a combo _VALUE_ in extreme \"_LEVEL_NAME_\""};
    /// <summary>
    /// Tokens replaced in both template tables. They must match the text inside the templates and
    /// translations exactly, or no substitution happens.
    /// </summary>
    private static string levelPlaceholder = "_LEVEL_NAME_";
    private static string valuePlaceholder = "_VALUE_";

    //Shop values
    public struct DiamondsShopValues
    {
        public int smallAmount;
        public int mediumAmount;
        public int bigAmount;
    }
    /// <summary>
    /// Starts from the defaults below. The Add pack methods read this field, so changing it changes
    /// what each pack grants.
    /// </summary>
    public DiamondsShopValues diamondsShopValues = DefaultDiamondsShopValues;

    /// <summary>
    /// Builds a new struct on each read, with 6000, 12000 and 48000 diamonds for the small, medium
    /// and big packs.
    /// </summary>
    public static DiamondsShopValues DefaultDiamondsShopValues
    {
        get
        {
            DiamondsShopValues toReturn = new DiamondsShopValues();
            toReturn.smallAmount = 6000;
            toReturn.mediumAmount = 12000;
            toReturn.bigAmount = 48000;
            return toReturn;
        }
    }

    /// <summary>
    /// Lazy lookup: the first access searches the scene with FindObjectOfType and caches the
    /// result. If no manager is found it returns null, and the search repeats on later accesses.
    /// </summary>
    public static MissionsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(MissionsManager)) as MissionsManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }


    /// <summary>
    /// -1 marks the cached value as not loaded yet; the getter fills it from saved data with a
    /// default of 1.
    /// </summary>
    private ObscuredInt playerLevel = -1;
    public int PlayerLevel
    {
        get
        {
            if (playerLevel == -1)
            {
                playerLevel = GameDataManager.GetInt(GameDataManager.PrefsType.playerLevel, 1);
            }
            return playerLevel;
        }
        // Writes through to saved data and reports the new level to two tracking calls on every
        // set, even when the value is unchanged.
        set
        {
            playerLevel = value;
            GameDataManager.SetInt(GameDataManager.PrefsType.playerLevel, playerLevel);

            //Exponea
            ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.user_level, playerLevel);
            EventManager.LogAppsFlyerPlayerLevelEvents(playerLevel);
        }
    }

    /// <summary>
    /// Experience needed per player level. With the default of 400, level N starts at (N - 1) * 400
    /// points.
    /// </summary>
    public ObscuredInt expForLevelUp = 400;

    /// <summary>
    /// Fraction of the current level's experience already earned, clamped to 0..1. Example: level 3
    /// with 1000 experience gives (1000 - 800) / 400 = 0.5. Experience beyond the next threshold
    /// reads as 1 until PlayerLevel is raised.
    /// </summary>
    public float PlayerLevelUpProgres
    {
        get
        {
            return Mathf.Clamp01((ExperiencePoints - (PlayerLevel - 1) * expForLevelUp) / (float)expForLevelUp);
        }
    }

    /// <summary>
    /// Unclamped experience above the current level's threshold; 200 in the example above.
    /// </summary>
    public int ExpSinceLastLevelUp
    {
        get
        {
            return ExperiencePoints - (PlayerLevel - 1) * expForLevelUp;
        }
    }

    /// <summary>
    /// Experience still needed for the next level: 400 - 200 = 200 in the example. The value is
    /// negative when experience already passes the threshold.
    /// </summary>
    public int ExpToNextLevelUp
    {
        get
        {
            return expForLevelUp - ExpSinceLastLevelUp;
        }
    }

    /// <summary>
    /// True only if every board entry is done. Skipped missions count, because
    /// UnlockMissionByVideoAd sets isDone. An empty board returns true.
    /// </summary>
    public bool AllMissionsAreDone
    {
        get
        {
            for (int i = 0; i < currentActiveMissions.Length; i++)
            {
                if (!currentActiveMissions[i].isDone)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Skipped missions are ignored here; every other mission must be both done and collected.
    /// </summary>
    public bool AllMissionsAreCollected
    {
        get
        {
            for (int i = 0; i < currentActiveMissions.Length; i++)
            {
                if (currentActiveMissions[i].isSkipped == false)
                {
                    if (!currentActiveMissions[i].isDone)
                    {
                        return false;
                    }

                    if (!currentActiveMissions[i].isCollected)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Counts missions that are done but not collected, leaving out skipped ones: the rewards still
    /// waiting.
    /// </summary>
    public int UncollectedMissionsCount
    {
        get
        {
            int count = 0;

            for (int i = 0; i < currentActiveMissions.Length; i++)
            {
                if (currentActiveMissions[i].isSkipped == false)
                {
                    if (currentActiveMissions[i].isDone && !currentActiveMissions[i].isCollected)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Counts done missions, skipped ones included.
    /// </summary>
    public int DoneMissionsCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < currentActiveMissions.Length; i++)
            {
                if (currentActiveMissions[i].isDone)
                {
                    count++;
                }
            }
            return count;
        }
    }

    private TriggerType GetMissionTriggerType(int missionID)
    {
        return missionParameters[missionID].triggerType;
    }

    private MissionScope GetMissionScope(int missionID)
    {
        return missionParameters[missionID].missionScope;
    }

    /// <summary>
    /// Picks the target for a per-level mission and advances the saved ladder index for that type
    /// and level, so the next draw of the same pair starts higher. Percent missions start at the
    /// first ladder value at or above the player's best progress in that level. Combo missions do
    /// the same with best combo as a percentage of the level's maximum, then convert back to a
    /// combo count. Other per-level types take the stored index directly.
    /// </summary>
    private int GetMissionValueForMissionPerLevel(int missionID, int levelID)
    {
        // Saved index for this type and level, under the key
        // "missionValueIndex<type>level<level>", defaulting to 0.
        int missionValueIndex = GameDataManager.PlayerPrefsGetInt("missionValueIndex" + missionID + "level" + levelID, 0);
        MissionType missionType = (MissionType)missionID;

        int toReturn = 0;

        Debug.Log("___MissionsManager___GetMissionValue: " + (MissionType)missionID + ": missionValueIndex = " + missionValueIndex + ", level" + levelID);

        if (missionType == MissionType.Finish_Level_X_for_at_least_Y_percent || missionType == MissionType.Finish_level_extreme_X_for_at_least_Y_percent)
        {
            bool extremeMode = (missionType == MissionType.Finish_level_extreme_X_for_at_least_Y_percent);
            int levelProgres = GameDataManager.Instance.GetLevelProgress(levelID, extremeMode);
            // A level already at 100% gets the top target of 100 directly.
            if (levelProgres >= 100)
            {
                toReturn = 100;
            }
            else
            {
                // Walks up from the saved index past every ladder value below current progress.
                // Example: progress 45 on the ladder 20, 40, 60, 80, 100 from saved index 0 stops
                // at index 2 and returns 60, and the saved index becomes 3. Progress is under 100
                // here and the ladder ends at 100, so the walk cannot pass the last entry.
                int watchdogCounter = 0;
                while (missionParameters[missionID].missionValues[missionValueIndex] < levelProgres)
                {
                    if (watchdogCounter++ > 100){Debug.LogError("[GalmeLor] wd exp"); break;}
                    missionValueIndex++;
                }
                toReturn = missionParameters[missionID].missionValues[missionValueIndex];
            }
        }
        else if (missionType == MissionType.Make_at_least_combo_Y_in_level_X || missionType == MissionType.Make_at_least_combo_Y_in_level_extreme_X)
        {
            bool extremeMode = (missionType == MissionType.Make_at_least_combo_Y_in_level_extreme_X);
            // A level whose combo is already perfect gets the level's full maximum combo as its
            // target.
            if (GameDataManager.Instance.IsLevelPerfectCombo(levelID, extremeMode))
            {
                toReturn = LevelManager.Instance.levelsInfoList[LevelManager.Instance.GetLevelIndexWithLevelID(levelID)].LevelInfoDataRef.levelInfo.maxCombo;
                if (PluginsBinding.Instance.galmelorDebug) Debug.LogError("levelID = " + levelID + " IsLevelPerfectCombo!!! extreme = " + extremeMode);
            }
            else
            {
                // Best combo as a whole percentage of the level's maximum combo: a best of 90 in a
                // level whose maximum is 200 gives 45.
                int maxComboAndMissionValueRatio = (int)(((float)(GameDataManager.Instance.GetLevelMaxCombo(levelID, extremeMode) * 100) / LevelManager.Instance.levelsInfoList[LevelManager.Instance.GetLevelIndexWithLevelID(levelID)].LevelInfoDataRef.levelInfo.maxCombo));
                int watchdogCounter = 0;
                // Climbs the ladder as in the percent case but never moves the index past its last
                // entry; with a ratio of 45 it stops at 60.
                while (missionParameters[missionID].missionValues[missionValueIndex] < maxComboAndMissionValueRatio)
                {
                    if (watchdogCounter++ > 1000) { Debug.LogError("[GalmeLor] wd exp "); break; }
                    if (missionParameters[missionID].missionValues.Length > missionValueIndex + 1)
                    {
                        missionValueIndex++;
                    }
                }
                // Converts the chosen percentage back into a combo count, truncated: 60% of a 200
                // maximum gives 120.
                toReturn = (int)((missionParameters[missionID].missionValues[missionValueIndex]) * 0.01f * LevelManager.Instance.levelsInfoList[LevelManager.Instance.GetLevelIndexWithLevelID(levelID)].LevelInfoDataRef.levelInfo.maxCombo);
            }
        }
        else
        {
            toReturn = missionParameters[missionID].missionValues[missionValueIndex];
        }

        // The stored index moves one past the value used. At the ladder's last entry it stays put,
        // so later draws repeat the top value.
        if (missionParameters[missionID].missionValues.Length > missionValueIndex + 1)
        {
            GameDataManager.PlayerPrefsSetInt("missionValueIndex" + missionID + "level" + levelID, missionValueIndex + 1);
        }
        Debug.Log("GetMissionValue: " + missionType + ": toReturn = " + toReturn + ", missionValueIndex = " + missionValueIndex + ", level = " + levelID);

        return toReturn;
    }

    /// <summary>
    /// Global counterpart: reads the type's saved index, stores index + 1 and returns the value for
    /// the index read. It goes through GetMissionValueForIndex, so a stepped ladder keeps growing.
    /// The sixth draw of the tiles mission returns 1300, and the tenth returns 1700 + 200 * 2 =
    /// 2100.
    /// </summary>
    private int GetMissionValue(int missionID)
    {
        int missionValueIndex = GameDataManager.PlayerPrefsGetInt("missionValueIndex" + missionID, 0);
        GameDataManager.PlayerPrefsSetInt("missionValueIndex" + missionID, missionValueIndex + 1);
        Debug.Log("___MissionsManager___ GetMissionValue for mission " + (MissionType)missionID + " (global): " + missionParameters[missionID].GetMissionValueForIndex(missionValueIndex));
        return missionParameters[missionID].GetMissionValueForIndex(missionValueIndex);
    }

    /// <summary>
    /// Saved next-draw index. After a draw this is normally one past the index used, which is why
    /// the draw code subtracts 1.
    /// </summary>
    private int GetMissionIndexForMissionPerLevel(int missionID, int levelID)
    {
        return GameDataManager.PlayerPrefsGetInt("missionValueIndex" + missionID + "level" + levelID, 0);
    }

    private int GetMissionIndex(int missionID)
    {
        return GameDataManager.PlayerPrefsGetInt("missionValueIndex" + missionID, 0);
    }

    /// <summary>
    /// Steps the global ladder index back by one, never below 0, so an abandoned mission's target
    /// comes up again on its next draw.
    /// </summary>
    private void RevertMissionValueIndex(int missionID)
    {
        int missionValueIndex = GameDataManager.PlayerPrefsGetInt("missionValueIndex" + missionID, 0);
        if (missionValueIndex > 0)
        {
            GameDataManager.PlayerPrefsSetInt("missionValueIndex" + missionID, missionValueIndex - 1);
        }
    }

    /// <summary>
    /// Per-level form of the same rollback, using the type-and-level key.
    /// </summary>
    private void RevertMissionValueIndexForMissionPerLevel(int missionID, int levelID)
    {
        int missionValueIndex = GameDataManager.PlayerPrefsGetInt("missionValueIndex" + missionID + "level" + levelID, 0);
        if (missionValueIndex > 0)
        {
            GameDataManager.PlayerPrefsSetInt("missionValueIndex" + missionID + "level" + levelID, missionValueIndex - 1);
        }
    }

    /// <summary>
    /// Sends one gameplay report to every mission that is not yet done. A mission finished by this
    /// report gets a gameplay notification and completion events. If any mission finished, the
    /// board is saved once after the loop, experience is written back, and the chest flag is set
    /// when the whole board is done. Missions already done are skipped, so their counters stop
    /// changing.
    /// </summary>
    public void AddMissionCounter(CounterType type, int val = 1)
    {
        bool needToSave = false;
        for (int i = 0; i < currentActiveMissions.Length; i++)
        {
            if (!currentActiveMissions[i].isDone)
            {
                // Passes the current level ID so perLevel missions can filter out reports from
                // other levels.
                currentActiveMissions[i].ApplyAddCounter(type, val, GameManager.Instance.currentLevelID,false);

                if (currentActiveMissions[i].isDone)
                {
                    needToSave = true;

                    //Update notification and save missions data.
                    Instance.missionBoardController.ShowGameplayNotification(currentActiveMissions[i]);

                    //Events
                    EventManager.LogResourcessEvent(EventManager.GACurrencyDef.exp, GAResourceFlowType.Source, EventManager.ResourceItemType.mission, EventManager.ResourceItemID.mission_complete, 100);
                    EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_done, currentActiveMissions[i].type, currentActiveMissions[i].triggerValue, currentActiveMissions[i].levelID);
                    //Exponea
                    ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[i].type.ToString(), currentActiveMissions[i].GetDescription(),
                        currentActiveMissions[i].triggerValue, LevelManager.Instance.GetLevelName(currentActiveMissions[i].levelID), currentActiveMissions[i].reward, currentActiveMissions[i].IsExtreme, ExponeaManager.MissionActionType.complete);
                }
            }
        }
        // Saving waits until after the loop, so several missions completing from one report cause
        // a single save.
        if (needToSave)
        {
            SaveMissionsData();
            // Writes the cached experience field back as it is; the 100 experience for a mission
            // is added later by CollectMission.
            GameDataManager.SetInt(GameDataManager.PrefsType.exp, experiencePoints);

            if (AllMissionsAreDone)
            {
                // A nonzero chestToOpen value is what WaitingForOpenChest reads.
                GameDataManager.SetInt(GameDataManager.PrefsType.chestToOpen, 1);
            }
        }
    }

    /// <summary>
    /// Same flow as AddMissionCounter, except the report replaces each matching counter instead of
    /// adding to it, for reports that carry an absolute value.
    /// </summary>
    public void SetMissionCounter(CounterType type, int val)
    {
        bool needToSave = false;
        for (int i = 0; i < currentActiveMissions.Length; i++)
        {
            if (!currentActiveMissions[i].isDone)
            {
                currentActiveMissions[i].ApplyAddCounter(type, val, GameManager.Instance.currentLevelID,true);

                if (currentActiveMissions[i].isDone)
                {
                    needToSave = true;

                    //Update notification and save missions data.
                    Instance.missionBoardController.ShowGameplayNotification(currentActiveMissions[i]);

                    //Events
                    EventManager.LogResourcessEvent(EventManager.GACurrencyDef.exp, GAResourceFlowType.Source, EventManager.ResourceItemType.mission, EventManager.ResourceItemID.mission_complete, 100);
                    EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_done, currentActiveMissions[i].type, currentActiveMissions[i].triggerValue, currentActiveMissions[i].levelID);
                    //Exponea
                    ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[i].type.ToString(), currentActiveMissions[i].GetDescription(),
                        currentActiveMissions[i].triggerValue, LevelManager.Instance.GetLevelName(currentActiveMissions[i].levelID), currentActiveMissions[i].reward, currentActiveMissions[i].IsExtreme, ExponeaManager.MissionActionType.complete);
                }
            }
        }
        if (needToSave)
        {
            SaveMissionsData();
            GameDataManager.SetInt(GameDataManager.PrefsType.exp, experiencePoints);

            if (AllMissionsAreDone)
            {
                GameDataManager.SetInt(GameDataManager.PrefsType.chestToOpen, 1);
            }
        }
    }

    /// <summary>
    /// Uses the same -1 not-loaded convention as playerLevel. The getter loads it with a default of
    /// 0, and the setter writes through to saved data.
    /// </summary>
    private ObscuredInt experiencePoints = -1;

    public int ExperiencePoints
    {
        get
        {
            if (experiencePoints == -1)
            {
                experiencePoints = GameDataManager.GetInt(GameDataManager.PrefsType.exp, 0);
            }
            return experiencePoints;
        }
        set
        {
            experiencePoints = value;
            GameDataManager.SetInt(GameDataManager.PrefsType.exp, experiencePoints);
        }
    }

    /// <summary>
    /// Rebuilds cached state after saved data is replaced by a cloud load or wiped on log-out. It
    /// reloads level and experience, reloads or redraws the board, and snaps the level bar to the
    /// new progress with its animation turned off.
    /// </summary>
    private void AllPlayerPrefsChanged()
    {
        playerLevel = GameDataManager.GetInt(GameDataManager.PrefsType.playerLevel, 1);
        experiencePoints = GameDataManager.GetInt(GameDataManager.PrefsType.exp, 0);
        PrepareRandomMissions();
        missionBoardController.UpdateMissionsIcons();
        missionBoardController.targetLevelUpProgress = PlayerLevelUpProgres;
        missionBoardController.levelProgressBar.fillAmount = missionBoardController.targetLevelUpProgress;
        missionBoardController.lerpLevelUpProgress = false;
    }

    /// <summary>
    /// Subscribes to the two events that replace saved data, so the cached values and board follow
    /// the new data.
    /// </summary>
    private void Awake()
    {
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
    }

    /// <summary>
    /// Hooks the language, level-load and game-end events of the other managers. It then builds the
    /// board from saved data, or draws a new one, and refreshes the icons.
    /// </summary>
    private void Start()
    {
        Translator.LanguageChanged += HandleLanguageChange;
        LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoadIsDone;
        GameManager.Instance.OnGameLevelWin += HandleOnGameEnd;
        GameManager.Instance.OnGameOver += HandleOnGameEnd;

        PrepareRandomMissions();
        missionBoardController.UpdateMissionsIcons();
    }

    void HandleOnLevelLoadIsDone(int levelID)
    {

    }

    /// <summary>
    /// Saves the board at the end of every run, win or game over, so counters added during play
    /// persist even when nothing completed.
    /// </summary>
    void HandleOnGameEnd()
    {
        SaveMissionsData();
    }

    void HandleLanguageChange(string langName)
    {

    }


    /// <summary>
    /// Draws random level indices until an unlocked one comes up. After about 1000 failed tries it
    /// logs and returns the last pick, which may be locked; with no unlocked level that is the
    /// result.
    /// </summary>
    private int GetUnlockedLevelRandomID()
    {
        int toReturn = -1;
        int watchdogCounter = 0;
        do
        {
            if (watchdogCounter++ > 1000) { Debug.LogError("[GalmeLor] wd exp"); break; }
            toReturn = UnityEngine.Random.Range(0, LevelManager.Instance.LevelsCount);
        } while (GameDataManager.Instance.IsLevelUnlocked(toReturn) == false);

        return toReturn;
    }

    private int GetLevelRandomID ()
    {
        return UnityEngine.Random.Range(0, LevelManager.Instance.LevelsCount);
    }

    /// <summary>
    /// Availability rules per type. The normal combo mission needs an unlocked level without a
    /// perfect normal combo. The extreme combo mission needs an unlocked level finished at 100% in
    /// normal mode without a perfect extreme combo. Jumps and teleports wait until the levels named
    /// "Castle" and "Desert" are unlocked. Every other type is available.
    /// </summary>
    private bool CanShowMission(int missionID)
    {
        switch ((MissionType)missionID)
        {
            case MissionType.Make_at_least_combo_Y_in_level_X:
                for (int i = 0; i < LevelManager.Instance.LevelsCount; i++)
                {
                    if (GameDataManager.Instance.IsLevelUnlocked(i) && !GameDataManager.Instance.IsLevelPerfectCombo(i, false))
                    {
                        Debug.Log("___MissionsManager___ CanShowComboMission TRUE (i = " + i + ")");
                        return true;
                    }
                }
                return false;
            case MissionType.Make_at_least_combo_Y_in_level_extreme_X:
                for (int i = 0; i < LevelManager.Instance.LevelsCount; i++)
                {
                    if (GameDataManager.Instance.IsLevelUnlocked(i) && GameDataManager.Instance.GetLevelProgress(i, false) >= 100 && !GameDataManager.Instance.IsLevelPerfectCombo(i, true))
                    {
                        return true;
                    }
                }
                return false;
            case MissionType.Make_X_jumps_in_total:
                return GameDataManager.Instance.IsLevelUnlocked(LevelManager.Instance.GetLevelIDWithName("Castle"));
            case MissionType.Make_X_teleports_in_total:
                return GameDataManager.Instance.IsLevelUnlocked(LevelManager.Instance.GetLevelIDWithName("Desert"));
            default:
                return true;
        }
    }

    /// <summary>
    /// Per-type, per-level flag stored under the key "mu&lt;type&gt;-&lt;level&gt;".
    /// SetMissionPerLevelAsUsed sets it, and the draw reads it to choose between the crowns and
    /// no-music missions.
    /// </summary>
    private bool MissionPerLevelWasUsed(int missionID, int levelID)
    {
        return GameDataManager.PlayerPrefsGetInt("mu" + missionID + "-" + levelID, 0) == 1;
    }


    public void SetMissionPerLevelAsUsed(int missionID, int levelID)
    {
        GameDataManager.PlayerPrefsSetInt("mu" + missionID + "-" + levelID, 1);
    }


    /// <summary>
    /// A level qualifies for extreme missions when all three crowns are taken in its normal mode
    /// and the player level is 8 or higher.
    /// </summary>
    private bool CanUseExtremeModeMission(int levelID)
    {
        return (GameDataManager.Instance.GetLevelCrowns(levelID, false) == 3 && PlayerLevel >= 8);
    }


    /// <summary>
    /// Fills the board either by parsing the saved string or, when none is saved or forceNew is
    /// set, by a fresh draw. In a fresh draw, slot 0 gets a level mission, slot 1 a combo mission
    /// when one is possible, and the remaining slots random global missions not drawn recently. The
    /// slots are then reordered and saved. If parsing throws, a forced fresh draw runs instead.
    /// Both paths end with a board refresh.
    /// </summary>
    private void PrepareRandomMissions(bool forceNew = false)
    {
        currentActiveMissions = new ActiveMission[constMissionsCount];
        string dataString = string.Empty;
        if (forceNew == false)
        {
            dataString = LoadMissionsData();
        }
        // A fresh draw advances the board controller's change-interval index.
        if (string.IsNullOrEmpty(dataString)) //gen new
        {
            missionBoardController.IncrementMissionChangeIntervalIndex();

            Debug.Log("___MissionsManager___ 0 forceNew = " + forceNew);

            List<int> usedMissionTypes = new List<int>();
            List<int> newMissionsTypes = new List<int>();

            // Types drawn on the previous board, stored as "a|b|c|". The random slots avoid them
            // so successive boards vary.
            string lastUsedMissionsData = GameDataManager.GetString(GameDataManager.PrefsType.lastUsedMissions, string.Empty);

            Debug.Log("lastUsedMissionsData GetString: " + lastUsedMissionsData);

            if (string.IsNullOrEmpty(lastUsedMissionsData))
            {
                Debug.Log("lastUsedMissionsData id NULL or empty");
            }
            else
            {
                Debug.Log("lastUsedMissionsData = " + lastUsedMissionsData);

                string[] lastUsedMissionsTypesDataTab = lastUsedMissionsData.Split('|');
                for (int i = 0; i < lastUsedMissionsTypesDataTab.Length; i++)
                {
                    if (string.IsNullOrEmpty(lastUsedMissionsTypesDataTab[i]) == false)
                    {
                        usedMissionTypes.Add(int.Parse(lastUsedMissionsTypesDataTab[i]));
                    }
                }
            }

            // Marks levels already given a mission in this draw, so the two level slots pick
            // different levels.
            bool[] usedLevels = new bool[LevelManager.Instance.LevelsCount];
            int unlockedLevelsCount = GameDataManager.Instance.GetUnlockedLevelsCount();
            try
            {
                int tmpLevelID = -1;
                MissionType missionType = MissionType.Finish_Level_X_for_at_least_Y_percent;
                for (int i = 0; i < currentActiveMissions.Length; i++)
                {
                    int watchdogCounter = 0;
                    bool useExtreme = false;
                    bool levelIsFinishedIn100Percent = false;
                    bool missionPerLevelWasNotUsedBefore = true;
                    // Slots 0 and 1 each pick an unlocked level not yet used. When the number of
                    // unlocked levels is not above the slot number, the loop breaks early and
                    // keeps the last pick.
                    if (i <= 1) //level missions
                    {
                        do
                        {
                            if (watchdogCounter++ > 1000) { Debug.LogError("[GalmeLor] wd exp, i = " + i + ", usedLevels.Length = " + usedLevels.Length); break; }
                            tmpLevelID = GetUnlockedLevelRandomID();
                            if (unlockedLevelsCount <= i)
                            {
                                if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] !(unlockedLevelsCount<i); unlockedLevelsCount = " + unlockedLevelsCount + ", i = " + i);
                                break;
                            }
                        } while (usedLevels[tmpLevelID]);

                        usedLevels[tmpLevelID] = true;

                        // When the level qualifies, the slot uses extreme mode half the time.
                        if (CanUseExtremeModeMission(tmpLevelID) && UnityEngine.Random.Range(0, 2) == 1)
                        {
                            useExtreme = true;
                        }

                        // Progress is read for the chosen mode. A fully finished level with
                        // nothing left to offer (extreme mode, or normal mode with the no-music
                        // mission already used) sends slot 0 to a random global mission instead.
                        levelIsFinishedIn100Percent = GameDataManager.Instance.GetLevelProgress(tmpLevelID, useExtreme) == 100;
                        if (useExtreme)
                        {
                            if (levelIsFinishedIn100Percent)
                            {
                                missionPerLevelWasNotUsedBefore = false;
                            }
                        }
                        else
                        {
                            if (levelIsFinishedIn100Percent && MissionPerLevelWasUsed((int)MissionType.Turn_down_music_in_settings_and_finish_level_Y, tmpLevelID))
                            {
                                missionPerLevelWasNotUsedBefore = false;
                            }
                        }
                    }
                    else //not level missions
                    {
                        tmpLevelID = -1;
                    }

                    if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor :_____: MissionsManager ] i = " + i + ",\n unlockedRandomLevelID = " + tmpLevelID + ", " +
                        "\nlevel name: " + LevelManager.Instance.GetLevelInfoWithID(tmpLevelID).levelName + 
                        ",\n useExtreme = " + useExtreme);

                    int missionValue = 0;
                    // Only slot 0 enters here. In normal mode the choice follows progress: under
                    // 100% gives the percent mission, and at 100% the crowns mission, or the
                    // no-music mission once crowns has been used for this level.
                    if (i < 1 && missionPerLevelWasNotUsedBefore)
                    {
                        if (useExtreme)
                        {
                            missionType = MissionType.Finish_level_extreme_X_for_at_least_Y_percent;
                        }
                        else
                        {
                            if (levelIsFinishedIn100Percent)
                            {
                                if (MissionPerLevelWasUsed((int)MissionType.Get_exctatly_X_crowns_in_level_Y, tmpLevelID))
                                {
                                    missionType = MissionType.Turn_down_music_in_settings_and_finish_level_Y;
                                }
                                else
                                {
                                    missionType = MissionType.Get_exctatly_X_crowns_in_level_Y;
                                }
                            }
                            else
                            {
                                missionType = MissionType.Finish_Level_X_for_at_least_Y_percent;
                            }
                        }

                        missionValue = GetMissionValueForMissionPerLevel((int)missionType, tmpLevelID);
                        currentActiveMissions[i] = new ActiveMission(missionType, missionValue, tmpLevelID, GetMissionTriggerType((int)missionType));
                        // Index just used for this draw. The draw event is sent only while it is
                        // 10 or less, while the other tracking call below runs on every draw.
                        int missionIndex = GetMissionIndexForMissionPerLevel((int)missionType, tmpLevelID) - 1;
                        if (missionIndex <= 10)
                        {
                            EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_drawn, missionType, missionValue, tmpLevelID);
                        }
                        //Exponea
                        ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[i].type.ToString(), currentActiveMissions[i].GetDescription(),
                            currentActiveMissions[i].triggerValue, LevelManager.Instance.GetLevelName(currentActiveMissions[i].levelID), currentActiveMissions[i].reward, currentActiveMissions[i].IsExtreme, ExponeaManager.MissionActionType.receive);
                        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor :: MissionsManager] i==" + i + " >>> tmpLevelID = " + tmpLevelID + ", missionType = " + missionType + ", missionValue = " + missionValue + ", triggerValue = " + currentActiveMissions[i].triggerValue + ", levelIsFinishedIn100Percent = " + levelIsFinishedIn100Percent + ", currentActiveMissions[ i ].type = " + currentActiveMissions[i].type + ", useExtreme = " + useExtreme);
                    }
                    else
                    {
                        // Slot 1 takes the combo mission for its mode when CanShowMission allows
                        // one. If its level already has a perfect combo, another unused level
                        // without one is drawn.
                        if (i == 1)
                        {
                            if ((useExtreme && CanShowMission((int)MissionType.Make_at_least_combo_Y_in_level_extreme_X)) || (useExtreme == false && CanShowMission((int)MissionType.Make_at_least_combo_Y_in_level_X)))
                            {
                                watchdogCounter = 0;
                                if (GameDataManager.Instance.IsLevelPerfectCombo(tmpLevelID, useExtreme))
                                {
                                    do
                                    {
                                        if (watchdogCounter++ > 1000) { Debug.LogError("[GalmeLor] wd exp"); break; }
                                        tmpLevelID = GetUnlockedLevelRandomID();
                                    } while (GameDataManager.Instance.IsLevelPerfectCombo(tmpLevelID, useExtreme) || usedLevels[tmpLevelID]);

                                    if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor :: MissionsManager] new unlockedRandomLevelID = " + tmpLevelID);
                                }
                                if (useExtreme)
                                {
                                    missionType = MissionType.Make_at_least_combo_Y_in_level_extreme_X;
                                }
                                else
                                {
                                    missionType = MissionType.Make_at_least_combo_Y_in_level_X;
                                }
                                missionValue = GetMissionValueForMissionPerLevel((int)missionType, tmpLevelID);
                                currentActiveMissions[i] = new ActiveMission(missionType, missionValue, tmpLevelID, GetMissionTriggerType((int)missionType));
                                int missionIndex = GetMissionIndexForMissionPerLevel((int)missionType, tmpLevelID) - 1;
                                if (missionIndex <= 10)
                                {
                                    EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_drawn, missionType, missionValue, tmpLevelID);
                                }
                                //Exponea
                                ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[i].type.ToString(), currentActiveMissions[i].GetDescription(),
                                    currentActiveMissions[i].triggerValue, LevelManager.Instance.GetLevelName(currentActiveMissions[i].levelID), currentActiveMissions[i].reward, currentActiveMissions[i].IsExtreme, ExponeaManager.MissionActionType.receive);
                                if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor :: MissionsManager] i==" + i + " >>> tmpLevelID = " + tmpLevelID + ", missionType = " + missionType + ", missionValue = " + missionValue + ", triggerValue = " + currentActiveMissions[i].triggerValue + ", levelIsFinishedIn100Percent = " + levelIsFinishedIn100Percent + ", currentActiveMissions[ i ].type = " + currentActiveMissions[i].type + ", useExtreme = " + useExtreme);
                                // Skips the random global draw below. Without a combo mission,
                                // slot 1 falls through to that draw like slots 2 and 3.
                                continue;
                            }
                        }
                        // Once the previous and current lists together hold 7 or more types, the
                        // recently-used filter is dropped so the draw can still find a type.
                        bool dontChechIfUsedLately = false;
                        if (7 <= (usedMissionTypes.Count + newMissionsTypes.Count))
                        {
                            dontChechIfUsedLately = true;
                        }
                        watchdogCounter = 0;
                        bool watchdogExpired = false;
                        // Draws a type from Make_X_turns_in_total up to the last enum value. The
                        // inner loop rejects recent types; the outer loop rejects types already on
                        // this board, unavailable ones and both extreme types. The watchdog ends
                        // both loops and keeps the last draw.
                        do
                        {
							do
							{
								if (watchdogCounter++ > 1000) { Debug.LogError("[GalmeLor] wd exp"); watchdogExpired = true; break; }
								missionType = (MissionType)UnityEngine.Random.Range((int)MissionType.Make_X_turns_in_total, (int)MissionType.COUNT);
							}
                            while (dontChechIfUsedLately == false && usedMissionTypes.Contains((int)missionType));
                        } while (watchdogExpired == false && (newMissionsTypes.Contains((int)missionType) || CanShowMission((int)missionType) == false || 
                        missionType == MissionType.Finish_level_extreme_X_for_at_least_Y_percent ||
                        missionType == MissionType.Make_at_least_combo_Y_in_level_extreme_X));

                        // Global ladder value. Drawing advances the type's saved index, which
                        // GenerateNewMissions rolls back if the mission is abandoned.
                        missionValue = GetMissionValue((int)missionType);
                        int levelID = -1;
                        switch (GetMissionScope((int)missionType))
                        {
                            case MissionScope.global:
                                currentActiveMissions[i] = new ActiveMission(missionType, missionValue, GetMissionTriggerType((int)missionType));
                                break;
                            case MissionScope.perLevel:
                                // A per-level type drawn here gets any unlocked level, without the
                                // distinct-level check used by slots 0 and 1.
                                levelID = GetUnlockedLevelRandomID();
                                currentActiveMissions[i] = new ActiveMission(missionType, missionValue, levelID, GetMissionTriggerType((int)missionType));
                                break;
                            default:
                                break;
                        }
                        // Recorded so later slots in this draw cannot repeat it, and saved below
                        // as the recent list for the next draw.
                        newMissionsTypes.Add((int)missionType);

                        int globalMissionIndex = GetMissionIndex((int)missionType) - 1;
                        if (globalMissionIndex <= 10)
                        {
                            EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_drawn, missionType, missionValue, levelID);
                        }
                        //Exponea
                        ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[i].type.ToString(), currentActiveMissions[i].GetDescription(),
                                    currentActiveMissions[i].triggerValue, LevelManager.Instance.GetLevelName(currentActiveMissions[i].levelID), currentActiveMissions[i].reward, currentActiveMissions[i].IsExtreme, ExponeaManager.MissionActionType.receive);
                        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor :: MissionsManager] i==" + i + " >>> tmpLevelID = " + tmpLevelID + ", missionType = " + missionType + ", missionValue = " + missionValue + ", triggerValue = " + currentActiveMissions[i].triggerValue + ", levelIsFinishedIn100Percent = " + levelIsFinishedIn100Percent + ", currentActiveMissions[ i ].type = " + currentActiveMissions[i].type + ", useExtreme = " + useExtreme);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[GalmeLor] Eeeexception! Message = " + e.Message + ", Data = " + e.Data + ", StackTrace = " + e.StackTrace);
            }
            //save current missions
            lastUsedMissionsData = string.Empty;
            // Only the types from this draw's random slots are saved, replacing the previous list;
            // the level and combo slots are not added.
            for (int i = 0; i < newMissionsTypes.Count; i++)
            {
                lastUsedMissionsData += newMissionsTypes[i] + "|";
            }
            GameDataManager.SetString(GameDataManager.PrefsType.lastUsedMissions, lastUsedMissionsData);
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("lastUsedMissionsData SetString: " + lastUsedMissionsData);

            // Reordered before SaveMissionsData, so the saved string keeps the new slot order.
            currentActiveMissions.Randomize();
            SaveMissionsData();
        }
        else
        {
            try
            {
                if (PluginsBinding.Instance.galmelorDebug) Debug.Log("___MissionsManager___ 1 forceNew = " + forceNew);

                // The saved string ends with '|', so four missions split into five entries with an
                // empty last one. A string with fewer than four entries throws here and triggers a
                // forced redraw.
                string[] missionDataTab = dataString.Split('|');

                for (int i = 0; i < currentActiveMissions.Length; i++)
                {
                    if (!string.IsNullOrEmpty(missionDataTab[i]))
                    {
                        currentActiveMissions[i] = new ActiveMission(missionDataTab[i]);
                    }
                }
            }
            catch (System.Exception e)
            {
                //Error! try gen new missions
                Debug.LogError("[GalmeLor] Eeeexception! Message = " + e.Message + ", Data = " + e.Data + ", StackTrace = " + e.StackTrace);
                // Draws from scratch and returns, because the nested call already refreshes the
                // board.
                PrepareRandomMissions(true);
                return;
            }
        }

        if (PluginsBinding.Instance.galmelorDebug)
        {
            string log = string.Empty;
            for (int i = 0; i < currentActiveMissions.Length; i++)
            {
                log = log + i + ". " + currentActiveMissions[i].GetDescription() + "\n";
            }
            Debug.Log("__\n" + log);
        }

        missionBoardController.UpdateBoard();
    }

    /// <summary>
    /// Serializes each board entry as its GetDataString plus '|' and stores the result. It then
    /// refreshes icons and board, saves the board controller's time preferences and saves game
    /// data. It runs after completions, collections, skips and each finished run.
    /// </summary>
    public void SaveMissionsData()
    {
        string dataString = string.Empty;
        for (int i = 0; i < currentActiveMissions.Length; i++)
        {
            dataString += currentActiveMissions[i].GetDataString() + "|";
        }
        GameDataManager.SetString(GameDataManager.PrefsType.missionsData, dataString);

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ___MissionsManager___ SaveMissionsData: " + dataString);

        missionBoardController.UpdateMissionsIcons();
        missionBoardController.UpdateBoard();
        missionBoardController.SaveTimePrefs();
        GameDataManager.Instance.Save();
    }

    /// <summary>
    /// Returns an empty string when nothing is saved, which PrepareRandomMissions takes as the cue
    /// to draw.
    /// </summary>
    private string LoadMissionsData()
    {
        string dataString = GameDataManager.GetString(GameDataManager.PrefsType.missionsData, string.Empty);

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ___MissionsManager___ LoadMissionsData: " + dataString);
        return dataString;
    }


    /// <summary>
    /// Pays out one mission. It marks the mission collected, refreshes its frame on both boards and
    /// saves. It then adds 100 experience through the ExperiencePoints setter, which stores its own
    /// value, and adds the mission's diamond reward.
    /// </summary>
    public void CollectMission(int missionIndex)
    {
        currentActiveMissions[missionIndex].isCollected = true;
        missionBoardController.missionFrames[missionIndex].UpdateView(currentActiveMissions[missionIndex]);
        missionBoardController.gameOverMissionFrames[missionIndex].UpdateView(currentActiveMissions[missionIndex]);
        SaveMissionsData();
        ExperiencePoints += 100;
        missionBoardController.UpdateMissionsIcons();
        missionBoardController.Diamonds += currentActiveMissions[missionIndex].reward;

        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.diamonds, GAResourceFlowType.Source, EventManager.ResourceItemType.mission, EventManager.ResourceItemID.mission_complete, currentActiveMissions[missionIndex].reward);
        ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[missionIndex].type.ToString(), currentActiveMissions[missionIndex].GetDescription(), currentActiveMissions[missionIndex].triggerValue,
                                                      LevelManager.Instance.GetLevelName(currentActiveMissions[missionIndex].levelID), currentActiveMissions[missionIndex].reward, currentActiveMissions[missionIndex].IsExtreme, ExponeaManager.MissionActionType.collect);
        ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.mission_collect, currentActiveMissions[missionIndex].reward);

        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, currentActiveMissions[missionIndex].reward, BELNERENInfocCalls.CurrencyCirculationProduceSource.mission_finish, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
    }

    /// <summary>
    /// Replaces the board. Unfinished missions first roll back their ladder index, so the same
    /// target returns on their next draw, and are reported as failed; done missions keep their
    /// advanced index. A forced draw follows in every case.
    /// </summary>
    public void GenerateNewMissions()
    {
        if (AllMissionsAreDone == false)
        {
            for (int i = 0; i < currentActiveMissions.Length; i++)
            {
                if (!currentActiveMissions[i].isDone)
                {
                    switch (currentActiveMissions[i].missionScope)
                    {
                        case MissionScope.perLevel:
                            RevertMissionValueIndexForMissionPerLevel((int)currentActiveMissions[i].type, currentActiveMissions[i].levelID);
                            break;
                        case MissionScope.global:
                            RevertMissionValueIndex((int)currentActiveMissions[i].type);
                            break;
                        default:
                            break;
                    }
                    EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_fail, currentActiveMissions[i].type, currentActiveMissions[i].triggerValue, currentActiveMissions[i].levelID);
                    ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[i].type.ToString(), currentActiveMissions[i].GetDescription(),
                        currentActiveMissions[i].triggerValue, LevelManager.Instance.GetLevelName(currentActiveMissions[i].levelID), currentActiveMissions[i].reward, currentActiveMissions[i].IsExtreme, ExponeaManager.MissionActionType.fail);
                }
            }
        }
        PrepareRandomMissions(true);
    }

    /// <summary>
    /// Completes the selected mission without play by setting done and skipped together. It counts
    /// toward AllMissionsAreDone but is left out of reward totals and the collected check. The
    /// chest flag is set if this finishes the board, then the board is updated and saved.
    /// </summary>
    public void UnlockMissionByVideoAd()
    {
        currentActiveMissions[missionToUnlockByVideoAd].isDone = true;
        currentActiveMissions[missionToUnlockByVideoAd].isSkipped = true;

        EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_skip, currentActiveMissions[missionToUnlockByVideoAd].type, currentActiveMissions[missionToUnlockByVideoAd].triggerValue, currentActiveMissions[missionToUnlockByVideoAd].levelID);
        ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[missionToUnlockByVideoAd].type.ToString(), currentActiveMissions[missionToUnlockByVideoAd].GetDescription(),
        currentActiveMissions[missionToUnlockByVideoAd].triggerValue, LevelManager.Instance.GetLevelName(currentActiveMissions[missionToUnlockByVideoAd].levelID), currentActiveMissions[missionToUnlockByVideoAd].reward, currentActiveMissions[missionToUnlockByVideoAd].IsExtreme, ExponeaManager.MissionActionType.skip);
        BELNERENInfocCalls.MissionsSystem((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, Instance.PlayerLevel, BELNERENInfocCalls.missionsSystemScene, BELNERENInfocCalls.MissionsSystemComplete.complete_0, BELNERENInfocCalls.MissionsSystemAction.skip_mission);

        // Writes the cached experience back as it is; skipping grants no experience here.
        GameDataManager.SetInt(GameDataManager.PrefsType.exp, experiencePoints);

        if (AllMissionsAreDone)
        {
            GameDataManager.SetInt(GameDataManager.PrefsType.chestToOpen, 1);
        }

        missionBoardController.UnlockMissionByVideoAd();
        SaveMissionsData();
    }

    public string GetMissionToUnlockByVideoAdName()
    {
        return currentActiveMissions[missionToUnlockByVideoAd].GetDescription();
    }

    /// <summary>
    /// Reads the chestToOpen flag set when a board is finished. The setter can only clear it, so
    /// assigning true has no effect.
    /// </summary>
    public bool WaitingForOpenChest
    {
        get
        {
            return GameDataManager.GetInt(GameDataManager.PrefsType.chestToOpen, 0) >= 1;
        }
        set
        {
            if (value == false)
            {
                GameDataManager.SetInt(GameDataManager.PrefsType.chestToOpen, 0);
            }
        }
    }

    /// <summary>
    /// Chest payout of 100 experience and 100 diamonds, with a diamond particle burst at the
    /// board's chest position.
    /// </summary>
    public void CollectRewardForChest()
    {
        ExperiencePoints += 100;
        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.exp, GAResourceFlowType.Source, EventManager.ResourceItemType.mission, EventManager.ResourceItemID.chest_bonus, 100);

        int diamonds = 100;
        missionBoardController.Diamonds += diamonds;

        ParticlesManager.Instance.ShowDiamondsAnim(missionBoardController.openChestParticlesTransform.position, diamonds);

        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.diamonds, GAResourceFlowType.Source, EventManager.ResourceItemType.mission, EventManager.ResourceItemID.chest_bonus, diamonds);
        ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.chest_open, diamonds);

        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, diamonds, BELNERENInfocCalls.CurrencyCirculationProduceSource.four_mission_finish, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);

        missionBoardController.UpdateMissionsIcons();
    }

    /// <summary>
    /// Adds the diamonds of every done, uncollected, non-skipped mission to the balance in one
    /// update and reports each mission. The missions' isCollected flags are left unchanged here.
    /// </summary>
    public void AddUncollectedMissionsReward()
    {
        int sum = 0;
        for (int i = 0; i < currentActiveMissions.Length; i++)
        {
            if (currentActiveMissions[i].isDone && !currentActiveMissions[i].isCollected && currentActiveMissions[i].isSkipped == false)
            {
                sum += currentActiveMissions[i].reward;
                EventManager.LogResourcessEvent(EventManager.GACurrencyDef.diamonds, GAResourceFlowType.Source, EventManager.ResourceItemType.mission, EventManager.ResourceItemID.mission_complete, currentActiveMissions[i].reward);
                EventManager.TrackGAEvent(EventManager.GAEventType.MissionSystem_collect_WithLevelUp);

                ExponeaManager.Instance.TrackMissionEvent(currentActiveMissions[i].type.ToString(), currentActiveMissions[i].GetDescription(), currentActiveMissions[i].triggerValue,
                                                      LevelManager.Instance.GetLevelName(currentActiveMissions[i].levelID), currentActiveMissions[i].reward, currentActiveMissions[i].IsExtreme, ExponeaManager.MissionActionType.collect);
                ExponeaManager.Instance.TrackRewardEvent(ExponeaManager.RewardName.diamonds, ExponeaManager.RewardCauseType.mission_collect, currentActiveMissions[i].reward);
            }
        }
        missionBoardController.Diamonds += sum;
    }

    /// <summary>
    /// Raises OnPlayerLevelUp; PlayerLevel itself is not changed here.
    /// </summary>
    public void InvokeLevelUpEvent()
    {
        if (OnPlayerLevelUp != null) OnPlayerLevelUp();
    }

    /// <summary>
    /// The three Buy methods open external store pages through Application.OpenURL and grant
    /// nothing themselves.
    /// </summary>
    public void BuySmallDiamondsPack()
    {
        Application.OpenURL("market://details?id=com.example.firstgame");
    }
    public void BuyMediumDiamondsPack()
    {
        Application.OpenURL("market://details?id=com.example.secondgame");
    }
    public void BuyBigDiamondsPack()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    /// <summary>
    /// Requests a video from the plugin binding with the addDiamonds bonus type.
    /// </summary>
    public void BuyDiamondsForVideo()
    {
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addDiamonds);
    }

    public void BuyStarterPack()
    {

    }
    public void BuyProPack()
    {

    }

    /// <summary>
    /// Each pack grant reports the amount to the currency-circulation call, then adds it to the
    /// board controller's Diamonds. The three sizes come from diamondsShopValues.
    /// </summary>
    public void AddSmallDiamondsPack()
    {
        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, diamondsShopValues.smallAmount, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        missionBoardController.Diamonds += diamondsShopValues.smallAmount;
    }

    public void AddMediumDiamondsPack()
    {
        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, diamondsShopValues.mediumAmount, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        missionBoardController.Diamonds += diamondsShopValues.mediumAmount;
    }

    public void AddBigDiamondsPack()
    {
        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, diamondsShopValues.bigAmount, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        missionBoardController.Diamonds += diamondsShopValues.bigAmount;
    }

    /// <summary>
    /// Fixed grant of 10 diamonds, reported under the same pack-purchase source as the shop packs.
    /// </summary>
    public void AddDiamondsForVideo()
    {
        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, 10, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        missionBoardController.Diamonds += 10;
    }

    /// <summary>
    /// Grants 2000 diamonds plus the energy manager's starter-pack bonus, and reports success to
    /// the welcome-offer controller.
    /// </summary>
    public void AddStarterPack()
    {
        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, 2000, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        missionBoardController.Diamonds += 2000;
        EnergyManager.Instance.AddEnergyStarterPackBuy();
        WellcomeOfferController.Instance.WellcomeOfferSuccess();
    }
    /// <summary>
    /// Grants 20000 diamonds, calls the energy manager's pro-pack method and reports success to the
    /// welcome-offer controller.
    /// </summary>
    public void AddProPack()
    {
        BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, 20000, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        missionBoardController.Diamonds += 20000;
        EnergyManager.Instance.InfiniteEnergy24hProPackBuy();
        WellcomeOfferController.Instance.WellcomeOfferSuccess();
    }




    /// <summary>
    /// HasMoney and SpendMoney both work on the board controller's Diamonds property; checking and
    /// spending are separate calls.
    /// </summary>
    public bool HasMoney(int diamonds)
    {
        return missionBoardController.Diamonds >= diamonds;
    }

    public void SpendMoney(int diamonds)
    {
        missionBoardController.Diamonds -= diamonds;
    }
}
