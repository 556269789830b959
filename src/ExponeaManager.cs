/*
 * Collects gameplay, economy and level statistics and sends them as named events with property
 * dictionaries through ZenroraExponeaLib.Exponea.TrackEvent. A scene singleton subscribes in Start
 * to the game's start, game-over and win events. On start it snapshots per-level history in
 * StartLevelParameters, tracks level_start and clears the run counters in EndLevelParameters,
 * while gameplay code feeds tap counts through the twelve Add...Tap... methods during the run. On
 * game over or win it updates persistent attempt and time totals, tracks level_end, then bumps the
 * stored loss or win count. Each tracking method first refreshes a shared game-state dictionary
 * and sends a copy of it extended with event-specific keys.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using P31.ServerEvents;
using P31;
using PM.Utils;
using System;

public class ExponeaManager : MonoBehaviour
{
    /// <summary>
    /// Each member's name is passed verbatim through ToString as the tracked event name, so
    /// renaming a member changes the name the tracking library receives.
    /// </summary>
    public enum Event
    {
        level_start,
        level_end,
        mission_interaction,
        virtual_payment,
        reward,
        run_out_of_lives,
        ad_watched,
        ad_skipped,
        ad_failed,
        interstitial_shown,
        offer_interaction,
        experiments,
    }

    /// <summary>
    /// Member names become dictionary keys in every tracked event, spelled exactly as here
    /// including the mixed-case ones; UpdateGameStateParameters fills all fifteen of them.
    /// </summary>
    public enum GameStateParameters
    {
        gems_balance,
        life_balance,
        user_level,
        xp_balance,
        xp_overall,
        xp_next_level,

        Unlocked_balls,
        Unlocked_hats,

        Last_unlocked_ball,
        Last_unlocked_hat,

        Total_spend_for_balls,
        Total_spend_for_hats,

        current_ball,
        current_hat,

        first_game_version,
    }

    /// <summary>
    /// Holds per-level history for the level_start and level_end payloads. Some values live in
    /// fields set at the start of a run; the rest are read on demand from PlayerPrefs keys ending
    /// with GameManager.Instance.currentLevelID, so they always refer to whichever level is current
    /// at the moment they are read.
    /// </summary>
    public class StartLevelParameters
    {
        public enum StartCause
        {
            menu,
            retry,
        }

        /// <summary>
        /// Names used as payload keys for both level events; the level_end payload reuses all of
        /// them alongside the EndLevelParameters keys.
        /// </summary>
        public enum Type
        {
            losses_before,
            wins_before,
            start_cause,
            level_name,
            level_number,
            level_type,
            consecutive_attempts,
            consecutive_attempts_session,
            highscore_percent,
            highscore_crowns,
            highscore_combo,
            attempts_total,
            total_wins,
            total_fails,
            level_taps,
            level_turns,
            level_jumps,
            level_teleports,
            level_barriers,
            time_spent_before,
            level_unlocked_method,
            previous_highscore_percent,
            previous_highscore_crowns,
            previous_highscore_combo,
        }

        /// <summary>
        /// Reported by its member name, menu or retry, in both level events.
        /// </summary>
        public StartCause startCause;
        /// <summary>
        /// Time.time captured when the run starts; both OnEndGame and the run_duration key measure
        /// the run from it.
        /// </summary>
        public float startTime;
        /// <summary>
        /// Snapshot of the level's best percent, crowns and combo taken in OnStartGame before the
        /// run, so level_end can send these pre-run values next to the highscore_* values it reads
        /// at tracking time.
        /// </summary>
        public int previous_highscore_percent;
        public int previous_highscore_crowns;
        public int previous_highscore_combo;

        /// <summary>
        /// Persistent per-level loss count; with currentLevelID 12 the key is "levelFailCount12".
        /// Because the setter writes straight to PlayerPrefs, losses_before++ reads, adds one and
        /// stores in a single statement.
        /// </summary>
        public int losses_before
        {
            get { return GameDataManager.PlayerPrefsGetInt("levelFailCount" + GameManager.Instance.currentLevelID, 0); }
            set { GameDataManager.PlayerPrefsSetInt("levelFailCount" + GameManager.Instance.currentLevelID, value); }
        }

        /// <summary>
        /// Same scheme as losses_before, using the "levelWinCount" prefix.
        /// </summary>
        public int wins_before
        {
            get { return GameDataManager.PlayerPrefsGetInt("levelWinCount" + GameManager.Instance.currentLevelID, 0); }
            set { GameDataManager.PlayerPrefsSetInt("levelWinCount" + GameManager.Instance.currentLevelID, value); }
        }

        /// <summary>
        /// Must run before level_start is tracked: it stamps the start time, resets the
        /// consecutive-attempt counters when the level or session changed, and captures the
        /// previous highscores.
        /// </summary>
        public void OnStartGame()
        {
            startTime = Time.time;

            // The -1 defaults make the very first run count as both a new level and a new session,
            // so both counters are reset and both markers written.
            int lastAttemptLevelID = GameDataManager.PlayerPrefsGetInt("lastAttemptLevelID", -1);
            int lastAttemptSessionNr = GameDataManager.PlayerPrefsGetInt("lastAttemptSessionNr", -1);
            // Falls back to session 1 when no session number is stored.
            int sessionNr = GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber, 1);

            // Switching to another level resets the cross-session streak; staying on the same
            // level keeps it growing.
            if (lastAttemptLevelID != GameManager.Instance.currentLevelID)
            {
                GameDataManager.PlayerPrefsSetInt("lastAttemptLevelID", GameManager.Instance.currentLevelID);
                GameDataManager.PlayerPrefsSetInt("consecutive_attempts", 0);
            }

            // The per-session streak also resets when only the session differs, for example the
            // same level 7 played in session 3 after a stored session 2.
            if (lastAttemptLevelID != GameManager.Instance.currentLevelID || lastAttemptSessionNr != sessionNr)
            {
                GameDataManager.PlayerPrefsSetInt("lastAttemptSessionNr", sessionNr);
                GameDataManager.PlayerPrefsSetInt("consecutive_attempts_session", 0);
            }

            previous_highscore_percent = GameDataManager.Instance.GetLevelProgress(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
            previous_highscore_crowns = GameDataManager.Instance.GetLevelCrowns(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
            previous_highscore_combo = GameDataManager.Instance.GetLevelMaxCombo(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
        }

        /// <summary>
        /// Called after the run and before level_end is tracked, so that payload already includes
        /// this run in time_spent_before, attempts_total and both streaks.
        /// </summary>
        public void OnEndGame()
        {
            // Adds the run length in whole seconds: started at 10.0 and ended at 47.6 gives
            // RoundToInt(37.6) = 38 seconds added to the stored total.
            GameDataManager.PlayerPrefsSetInt("time_spent_before" + GameManager.Instance.currentLevelID, time_spent_before + Mathf.RoundToInt(Time.time - startTime));
            int lastAttemptLevelID = GameDataManager.PlayerPrefsGetInt("lastAttemptLevelID", -1);
            int lastAttemptSessionNr = GameDataManager.PlayerPrefsGetInt("lastAttemptSessionNr", -1);
            int consecutive_attempts = GameDataManager.PlayerPrefsGetInt("consecutive_attempts", 0);
            int consecutive_attempts_session = GameDataManager.PlayerPrefsGetInt("consecutive_attempts_session", 0);
            int attemptsTotal = GameDataManager.PlayerPrefsGetInt("attemptTotal" + GameManager.Instance.currentLevelID, 0);
            attemptsTotal++;
            GameDataManager.PlayerPrefsSetInt("attemptTotal" + GameManager.Instance.currentLevelID, attemptsTotal);
            int sessionNr = GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber, 1);

            // OnStartGame leaves lastAttemptLevelID equal to the current level, so in the usual
            // start-then-end order this branch runs and the streak grows by one per finished run.
            // Example: the first run of level 5 is reset to 0 at start and ends at 1; the next run
            // on it starts at 1 and ends at 2.
            if (lastAttemptLevelID == GameManager.Instance.currentLevelID)
            {
                consecutive_attempts++;
                GameDataManager.PlayerPrefsSetInt("consecutive_attempts", consecutive_attempts);
            }

            // The session streak grows only when both the stored level and the stored session
            // match the current ones.
            if (lastAttemptLevelID == GameManager.Instance.currentLevelID && lastAttemptSessionNr == sessionNr)
            {
                consecutive_attempts_session++;
                GameDataManager.PlayerPrefsSetInt("consecutive_attempts_session", consecutive_attempts_session);
            }
        }

        /// <summary>
        /// Returns 1 only while the key has never been written; after the first OnStartGame it
        /// reads the stored counter, so level_start shows how many runs of the streak finished
        /// before this one.
        /// </summary>
        public int consecutive_attempts
        {
            get { return GameDataManager.PlayerPrefsGetInt("consecutive_attempts", 1); }
        }

        public int consecutive_attempts_session
        {
            get { return GameDataManager.PlayerPrefsGetInt("consecutive_attempts_session", 1); }
        }

        /// <summary>
        /// Incremented in OnEndGame, so level_start shows the finished attempts before this run and
        /// level_end includes it.
        /// </summary>
        public int attempts_total
        {
            get { return GameDataManager.PlayerPrefsGetInt("attemptTotal" + GameManager.Instance.currentLevelID, 0); }
        }

        /// <summary>
        /// Whole seconds accumulated across all finished runs on the current level.
        /// </summary>
        public int time_spent_before
        {
            get { return GameDataManager.PlayerPrefsGetInt("time_spent_before" + GameManager.Instance.currentLevelID, 0); }
        }
    }

    /// <summary>
    /// Per-run counters reset by OnStartGame and read when level_end is tracked; unlike
    /// StartLevelParameters, nothing here is persisted.
    /// </summary>
    public class EndLevelParameters
    {
        public enum LevelResult
        {
            win,
            loss,
            quit,
        }

        public enum TapQuality
        {
            bad,
            good,
            perfect,
        }

        public enum TapObstacle
        {
            turn,
            jump,
            teleport,
            barrier,
        }

        public enum DeathCause
        {
            // сбрасывается на none при каждом старте уровня
            none,
            missed_turn,
            missed_jump,
            missed_teleport,
            missed_barrier,
            unnecessary_tap,
            level_completed,
            tower_hole,
            quit,
        }

        /// <summary>
        /// Payload keys of the level_end event; the grouped counters map one-to-one onto the fields
        /// below.
        /// </summary>
        public enum Type
        {
            run_duration,

            level_result,
            level_result_crowns,
            level_result_percent,
            level_result_best_combo,

            bad_taps,
            bad_turns,
            bad_jumps,
            bad_teleports,
            bad_barriers,

            good_taps,
            good_turns,
            good_jumps,
            good_teleports,
            good_barriers,

            perfect_taps,
            perfect_turns,
            perfect_jumps,
            perfect_teleports,
            perfect_barriers,

            taps_total,
            turns_total,
            jumps_total,
            teleports_total,
            barriers_total,

            death_cause,
        }

        /// <summary>
        /// Reported by member name in level_end; OnStartGame does not reset it, so it keeps
        /// whatever value was last assigned.
        /// </summary>
        public LevelResult levelResult;
        public int badTaps;
        public int goodTaps;
        public int perfectTaps;

        public int badTapsTurn;
        public int goodTapsTurn;
        public int perfectTapsTurn;

        public int badTapsJump;
        public int goodTapsJump;
        public int perfectTapsJump;

        public int badTapsTeleport;
        public int goodTapsTeleport;
        public int perfectTapsTeleport;

        public int badTapsBarrier;
        public int goodTapsBarrier;
        public int perfectTapsBarrier;

        public int tapsTotalCount;
        public int turnsTotalCount;
        public int jumpsTotalCount;
        public int teleportsTotalCount;
        public int barriersTotalCount;

        /// <summary>
        /// level_completed selects the win branch of the level_end payload and sends an empty
        /// death_cause; any other value is sent by name and counted as a fail.
        /// </summary>
        public DeathCause deathCause;

        /// <summary>
        /// Each tap raises the quality total, the quality-by-obstacle counter and the obstacle
        /// total, plus the overall total. For enum values this keeps tapsTotalCount equal to
        /// badTaps + goodTaps + perfectTaps, and each obstacle total equal to its three quality
        /// counters. Example: a bad turn then a perfect jump leave badTaps 1, perfectTaps 1,
        /// badTapsTurn 1, perfectTapsJump 1, turnsTotalCount 1, jumpsTotalCount 1 and
        /// tapsTotalCount 2.
        /// </summary>
        public void AddTapCounter(TapQuality tapQuality, TapObstacle tapObstacle)
        {
            switch (tapQuality)
            {
                case TapQuality.bad:
                    badTaps++;

                    switch (tapObstacle)
                    {
                        case TapObstacle.turn:
                            badTapsTurn++;
                            turnsTotalCount++;
                            break;
                        case TapObstacle.jump:
                            badTapsJump++;
                            jumpsTotalCount++;
                            break;
                        case TapObstacle.teleport:
                            badTapsTeleport++;
                            teleportsTotalCount++;
                            break;
                        case TapObstacle.barrier:
                            badTapsBarrier++;
                            barriersTotalCount++;
                            break;
                        default:
                            break;
                    }

                    break;

                case TapQuality.good:
                    goodTaps++;

                    switch (tapObstacle)
                    {
                        case TapObstacle.turn:
                            goodTapsTurn++;
                            turnsTotalCount++;
                            break;
                        case TapObstacle.jump:
                            goodTapsJump++;
                            jumpsTotalCount++;
                            break;
                        case TapObstacle.teleport:
                            goodTapsTeleport++;
                            teleportsTotalCount++;
                            break;
                        case TapObstacle.barrier:
                            goodTapsBarrier++;
                            barriersTotalCount++;
                            break;
                        default:
                            break;
                    }

                    break;

                case TapQuality.perfect:
                    perfectTaps++;

                    switch (tapObstacle)
                    {
                        case TapObstacle.turn:
                            perfectTapsTurn++;
                            turnsTotalCount++;
                            break;
                        case TapObstacle.jump:
                            perfectTapsJump++;
                            jumpsTotalCount++;
                            break;
                        case TapObstacle.teleport:
                            perfectTapsTeleport++;
                            teleportsTotalCount++;
                            break;
                        case TapObstacle.barrier:
                            perfectTapsBarrier++;
                            barriersTotalCount++;
                            break;
                        default:
                            break;
                    }

                    break;
            }

            // Runs after the switch for any quality value, including one cast from outside the
            // enum that matched no case.
            tapsTotalCount++;
        }

        /// <summary>
        /// Clears all twenty counters and the death cause at the start of each run;
        /// HandleOnGameStart calls it after level_start is tracked, which sends none of these
        /// values.
        /// </summary>
        public void OnStartGame()
        {
            badTaps = 0;
            goodTaps = 0;
            perfectTaps = 0;
            badTapsTurn = 0;
            goodTapsTurn = 0;
            perfectTapsTurn = 0;
            badTapsJump = 0;
            goodTapsJump = 0;
            perfectTapsJump = 0;
            badTapsTeleport = 0;
            goodTapsTeleport = 0;
            perfectTapsTeleport = 0;
            badTapsBarrier = 0;
            goodTapsBarrier = 0;
            perfectTapsBarrier = 0;
            tapsTotalCount = 0;
            turnsTotalCount = 0;
            jumpsTotalCount = 0;
            teleportsTotalCount = 0;
            barriersTotalCount = 0;
            deathCause = DeathCause.none;
        }
    }

    /// <summary>
    /// Member names are sent as the cause string of virtual_payment events.
    /// </summary>
    public enum CauseOfResourcesSpend
    {
        energy_board,
        diamond_store,
        ball_store,
        hat_store,
        wellcome_offer,
        revive_store,
    }

    public enum TypeOfResourcesSpend
    {
        diamonds,
    }

    public enum RewardName
    {
        diamonds,
        life,
    }

    /// <summary>
    /// Sent by name as the cause of reward events.
    /// </summary>
    public enum RewardCauseType
    {
        level_progression,
        level_crown,
        level_perfect_combo,
        mission_collect,
        chest_open,
    }

    /// <summary>
    /// Sent by name as action_type in mission_interaction events.
    /// </summary>
    public enum MissionActionType
    {
        skip,
        receive,
        complete,
        collect,
        fail,
    }

    /// <summary>
    /// Sent by name as the source of video ad events.
    /// </summary>
    public enum VideoAdSource
    {
        skip_mission,
        get_lives,
        unlock_level,
        add_diamonds,
    }

    /// <summary>
    /// Cached after the first successful scene search. Until an ExponeaManager exists, the getter
    /// searches on every call and returns null, so callers must handle null. A destroyed instance
    /// compares equal to null under Unity's overload, which triggers a fresh search.
    /// </summary>
    private static ExponeaManager instance = null;
    public static ExponeaManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ExponeaManager)) as ExponeaManager;

                if (instance == null)
                    return null;
            }

            return instance;
        }
    }

    /// <summary>
    /// Created together with the manager and reused for every run; their state is overwritten at
    /// each run start rather than reallocated.
    /// </summary>
    public StartLevelParameters startLevelParameters = new StartLevelParameters();
    public EndLevelParameters endLevelParameters = new EndLevelParameters();

    /// <summary>
    /// When true, Start subscribes to nothing and every tracking method returns at once; the
    /// Add...Tap... methods still count because they do not check it.
    /// </summary>
    public bool disableExponea;

    /// <summary>
    /// Shared game-state snapshot that every tracked event copies first; created lazily by
    /// UpdateGameStateParameters or UpdateGameState.
    /// </summary>
    private Dictionary<string, object> currentGameStateParameters;
    /// <summary>
    /// Filled once by SetFirstGameVersion in Start and sent as first_game_version with every event.
    /// </summary>
    private string firstGameVersion = string.Empty;

    /// <summary>
    /// SetFirstGameVersion runs before the first refresh, so first_game_version is set before any
    /// event is built. The subscriptions require GameManager.Instance to exist when this runs.
    /// </summary>
    void Start()
    {
        if (disableExponea)
            return;

        SetFirstGameVersion();

        GameManager.Instance.OnGameStart += HandleOnGameStart;
        GameManager.Instance.OnGameOver += HandleOnGameOver;
        GameManager.Instance.OnGameLevelWin += HandleOnGameLevelWin;
        UpdateGameStateParameters();
    }

    /// <summary>
    /// Re-reads all fifteen game-state values from the missions, energy and shop singletons and
    /// overwrites their keys, so each event carries the balances as of the moment it is tracked.
    /// </summary>
    private void UpdateGameStateParameters()
    {
        if (disableExponea)
            return;

        if (currentGameStateParameters == null)
            currentGameStateParameters = new Dictionary<string, object>();
        currentGameStateParameters[GameStateParameters.gems_balance.ToString()] = MissionsManager.Instance.missionBoardController.Diamonds;
        currentGameStateParameters[GameStateParameters.life_balance.ToString()] = EnergyManager.Instance.CurrentEnergy;
        currentGameStateParameters[GameStateParameters.user_level.ToString()] = MissionsManager.Instance.PlayerLevel;
        currentGameStateParameters[GameStateParameters.xp_balance.ToString()] = MissionsManager.Instance.ExpSinceLastLevelUp;
        currentGameStateParameters[GameStateParameters.xp_next_level.ToString()] = MissionsManager.Instance.ExpToNextLevelUp;
        currentGameStateParameters[GameStateParameters.xp_overall.ToString()] = MissionsManager.Instance.ExperiencePoints;
        currentGameStateParameters[GameStateParameters.Unlocked_balls.ToString()] = Shop.Instance.GetUnlockedBallsCount();
        currentGameStateParameters[GameStateParameters.Unlocked_hats.ToString()] = Shop.Instance.GetUnlockedHatsCount();
        currentGameStateParameters[GameStateParameters.Last_unlocked_ball.ToString()] = Shop.Instance.LastUnlockedBallName();
        currentGameStateParameters[GameStateParameters.Last_unlocked_hat.ToString()] = Shop.Instance.LastUnlockedHatName();
        currentGameStateParameters[GameStateParameters.Total_spend_for_balls.ToString()] = Shop.Instance.TotalSpendForBalls();
        currentGameStateParameters[GameStateParameters.Total_spend_for_hats.ToString()] = Shop.Instance.TotalSpendForHats();
        currentGameStateParameters[GameStateParameters.current_ball.ToString()] = Shop.Instance.CurrentBallName();
        currentGameStateParameters[GameStateParameters.current_hat.ToString()] = Shop.Instance.CurrentHatName();
        currentGameStateParameters[GameStateParameters.first_game_version.ToString()] = firstGameVersion;
        // Logged only when the galmelorDebug flag of PluginsBinding is set.
        if (PluginsBinding.Instance.galmelorDebug)
            Debug.Log("[GalmeLor] HandleUpdateExpineaParametersEvent: currentGameStateParameters.Count = " + currentGameStateParameters.Count + ", Time = " + Time.time);
    }

    /// <summary>
    /// Order matters: the history snapshot and streak resets must come before level_start, and the
    /// run counters are cleared afterwards for the run that follows.
    /// </summary>
    private void HandleOnGameStart()
    {
        startLevelParameters.OnStartGame();

        TrackEvent(Event.level_start);

        endLevelParameters.OnStartGame();
    }

    /// <summary>
    /// losses_before is increased only after level_end is sent, so that payload holds the count
    /// before this run and derives total_fails from it. Example: 2 stored losses and a missed_jump
    /// ending send losses_before 2 and total_fails 3, then the stored count becomes 3.
    /// </summary>
    private void HandleOnGameOver()
    {
        startLevelParameters.OnEndGame();

        TrackEvent(Event.level_end);

        startLevelParameters.losses_before++;
    }

    /// <summary>
    /// Mirrors HandleOnGameOver for a win, increasing wins_before only after level_end is sent.
    /// </summary>
    private void HandleOnGameLevelWin()
    {
        startLevelParameters.OnEndGame();

        TrackEvent(Event.level_end);

        startLevelParameters.wins_before++;
    }

    /// <summary>
    /// Stores an int under the parameter's key in the shared snapshot, creating the dictionary if
    /// Start has not done so yet.
    /// </summary>
    public void UpdateGameState(GameStateParameters parameter, int val)
    {
        if (disableExponea)
            return;

        if (currentGameStateParameters == null)
            currentGameStateParameters = new Dictionary<string, object>();
        currentGameStateParameters[parameter.ToString()] = val;
    }

    /// <summary>
    /// Twelve thin wrappers follow, one per quality and obstacle pair, each forwarding to
    /// AddTapCounter on the current run's counters.
    /// </summary>
    public void AddBadTapTurn()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.bad, EndLevelParameters.TapObstacle.turn);
    }

    public void AddGoodTapTurn()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.good, EndLevelParameters.TapObstacle.turn);
    }

    public void AddPerfectTapTurn()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.perfect, EndLevelParameters.TapObstacle.turn);
    }

    public void AddBadTapJump()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.bad, EndLevelParameters.TapObstacle.jump);
    }

    public void AddGoodTapJump()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.good, EndLevelParameters.TapObstacle.jump);
    }

    public void AddPerfectTapJump()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.perfect, EndLevelParameters.TapObstacle.jump);
    }

    public void AddBadTapTeleport()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.bad, EndLevelParameters.TapObstacle.teleport);
    }

    public void AddGoodTapTeleport()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.good, EndLevelParameters.TapObstacle.teleport);
    }

    public void AddPerfectTapTeleport()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.perfect, EndLevelParameters.TapObstacle.teleport);
    }

    public void AddBadTapBarrier()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.bad, EndLevelParameters.TapObstacle.barrier);
    }

    public void AddGoodTapBarrier()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.good, EndLevelParameters.TapObstacle.barrier);
    }

    public void AddPerfectTapBarrier()
    {
        endLevelParameters.AddTapCounter(EndLevelParameters.TapQuality.perfect, EndLevelParameters.TapObstacle.barrier);
    }

    /// <summary>
    /// Sends the shared game state plus, for level_start and level_end, the level context; any
    /// other Event value is sent with the game state alone.
    /// </summary>
    public void TrackEvent(Event eventType)
    {
        if (disableExponea)
            return;

        UpdateGameStateParameters();

        // A fresh copy keeps event-specific keys out of the shared snapshot, so keys added for one
        // event never carry over into the next. The source is a dictionary, so Add never meets a
        // duplicate key.
        Dictionary<string, object> dict = new Dictionary<string, object>();
        currentGameStateParameters.ToList().ForEach(x => dict.Add(x.Key, x.Value));

        switch (eventType)
        {
            case Event.level_start:
                dict[StartLevelParameters.Type.losses_before.ToString()] = startLevelParameters.losses_before;
                dict[StartLevelParameters.Type.wins_before.ToString()] = startLevelParameters.wins_before;
                dict[StartLevelParameters.Type.start_cause.ToString()] = startLevelParameters.startCause.ToString();
                dict[StartLevelParameters.Type.level_name.ToString()] = LevelManager.Instance.currentLevelInfo.levelName;
                // The level index is reported one-based: the first entry in the list is sent as
                // level 1.
                dict[StartLevelParameters.Type.level_number.ToString()] = LevelManager.Instance.GetIndexOfLevelInfo(LevelManager.Instance.currentLevelInfo) + 1;
                // UseHardMode maps to "extreme", otherwise "normal"; level_end and ad events use
                // the same mapping.
                dict[StartLevelParameters.Type.level_type.ToString()] = GameManager.Instance.UseHardMode ? "extreme" : "normal";
                dict[StartLevelParameters.Type.consecutive_attempts.ToString()] = startLevelParameters.consecutive_attempts;
                dict[StartLevelParameters.Type.consecutive_attempts_session.ToString()] = startLevelParameters.consecutive_attempts_session;
                dict[StartLevelParameters.Type.highscore_percent.ToString()] = GameDataManager.Instance.GetLevelProgress(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
                dict[StartLevelParameters.Type.highscore_crowns.ToString()] = GameDataManager.Instance.GetLevelCrowns(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
                dict[StartLevelParameters.Type.highscore_combo.ToString()] = GameDataManager.Instance.GetLevelMaxCombo(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
                dict[StartLevelParameters.Type.attempts_total.ToString()] = startLevelParameters.attempts_total;
                // level_start reports the stored win and loss totals as they stand before this
                // run.
                dict[StartLevelParameters.Type.total_wins.ToString()] = startLevelParameters.wins_before;
                dict[StartLevelParameters.Type.total_fails.ToString()] = startLevelParameters.losses_before;
                // level_taps is filled from the level info's maxCombo value.
                dict[StartLevelParameters.Type.level_taps.ToString()] = LevelManager.Instance.currentLevelInfo.maxCombo;
                dict[StartLevelParameters.Type.level_turns.ToString()] = SceneLookManager.Instance.GetTurnsCount();
                dict[StartLevelParameters.Type.level_jumps.ToString()] = SceneLookManager.Instance.GetBricksOfTypeCount(Brick.BehaviourType.jump);
                dict[StartLevelParameters.Type.level_teleports.ToString()] = SceneLookManager.Instance.GetBricksOfTypeCount(Brick.BehaviourType.teleport);
                dict[StartLevelParameters.Type.level_barriers.ToString()] = SceneLookManager.Instance.GetBricksOfTypeCount(Brick.BehaviourType.barrier);
                dict[StartLevelParameters.Type.time_spent_before.ToString()] = startLevelParameters.time_spent_before;
                // Sent as "temporary" when GameDataManager reports the level's unlock as
                // temporary, otherwise as "constant".
                dict[StartLevelParameters.Type.level_unlocked_method.ToString()] = GameDataManager.Instance.IsLevelUnlockedTemporary(GameManager.Instance.currentLevelID) ? "temporary" : "constant";
                break;

            case Event.level_end:
                // level_end repeats the level_start keys and adds the previous highscores and the
                // run results; total_wins and total_fails are set further down according to the
                // death cause.
                dict[StartLevelParameters.Type.losses_before.ToString()] = startLevelParameters.losses_before;
                dict[StartLevelParameters.Type.wins_before.ToString()] = startLevelParameters.wins_before;
                dict[StartLevelParameters.Type.start_cause.ToString()] = startLevelParameters.startCause.ToString();
                dict[StartLevelParameters.Type.level_name.ToString()] = LevelManager.Instance.currentLevelInfo.levelName;
                dict[StartLevelParameters.Type.level_number.ToString()] = LevelManager.Instance.GetIndexOfLevelInfo(LevelManager.Instance.currentLevelInfo) + 1;
                dict[StartLevelParameters.Type.level_type.ToString()] = GameManager.Instance.UseHardMode ? "extreme" : "normal";
                dict[StartLevelParameters.Type.consecutive_attempts.ToString()] = startLevelParameters.consecutive_attempts;
                dict[StartLevelParameters.Type.consecutive_attempts_session.ToString()] = startLevelParameters.consecutive_attempts_session;
                // These highscores are read at tracking time, after the run, while the previous_*
                // values below come from the snapshot taken at run start.
                dict[StartLevelParameters.Type.highscore_percent.ToString()] = GameDataManager.Instance.GetLevelProgress(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
                dict[StartLevelParameters.Type.highscore_crowns.ToString()] = GameDataManager.Instance.GetLevelCrowns(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
                dict[StartLevelParameters.Type.highscore_combo.ToString()] = GameDataManager.Instance.GetLevelMaxCombo(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
                // Already includes this run, because OnEndGame incremented it just before.
                dict[StartLevelParameters.Type.attempts_total.ToString()] = startLevelParameters.attempts_total;
                dict[StartLevelParameters.Type.level_taps.ToString()] = LevelManager.Instance.currentLevelInfo.maxCombo;
                dict[StartLevelParameters.Type.level_turns.ToString()] = SceneLookManager.Instance.GetTurnsCount();
                dict[StartLevelParameters.Type.level_jumps.ToString()] = SceneLookManager.Instance.GetBricksOfTypeCount(Brick.BehaviourType.jump);
                dict[StartLevelParameters.Type.level_teleports.ToString()] = SceneLookManager.Instance.GetBricksOfTypeCount(Brick.BehaviourType.teleport);
                dict[StartLevelParameters.Type.level_barriers.ToString()] = SceneLookManager.Instance.GetBricksOfTypeCount(Brick.BehaviourType.barrier);
                // Already includes this run's seconds, added by OnEndGame.
                dict[StartLevelParameters.Type.time_spent_before.ToString()] = startLevelParameters.time_spent_before;
                dict[StartLevelParameters.Type.level_unlocked_method.ToString()] = GameDataManager.Instance.IsLevelUnlockedTemporary(GameManager.Instance.currentLevelID) ? "temporary" : "constant"; 
                dict[StartLevelParameters.Type.previous_highscore_percent.ToString()] = startLevelParameters.previous_highscore_percent;
                dict[StartLevelParameters.Type.previous_highscore_crowns.ToString()] = startLevelParameters.previous_highscore_crowns;
                dict[StartLevelParameters.Type.previous_highscore_combo.ToString()] = startLevelParameters.previous_highscore_combo;
                // Measured from the same startTime but rounded to two decimals instead of whole
                // seconds: a run from 10.0 to 47.613 sends 37.61.
                dict[EndLevelParameters.Type.run_duration.ToString()] = System.Math.Round(Time.time - startLevelParameters.startTime, 2);
                dict[EndLevelParameters.Type.level_result.ToString()] = endLevelParameters.levelResult.ToString();
                dict[EndLevelParameters.Type.level_result_crowns.ToString()] = PerfectTimeManager.Instance.CrownsCount;
                dict[EndLevelParameters.Type.level_result_percent.ToString()] = GameplayProgressController.Instance.currentProgress;
                dict[EndLevelParameters.Type.level_result_best_combo.ToString()] = PerfectTimeManager.Instance.currentMaxCombo;
                dict[EndLevelParameters.Type.bad_taps.ToString()] = endLevelParameters.badTaps;
                dict[EndLevelParameters.Type.bad_turns.ToString()] = endLevelParameters.badTapsTurn;
                dict[EndLevelParameters.Type.bad_jumps.ToString()] = endLevelParameters.badTapsJump;
                dict[EndLevelParameters.Type.bad_teleports.ToString()] = endLevelParameters.badTapsTeleport;
                dict[EndLevelParameters.Type.bad_barriers.ToString()] = endLevelParameters.badTapsBarrier;
                dict[EndLevelParameters.Type.good_taps.ToString()] = endLevelParameters.goodTaps;
                dict[EndLevelParameters.Type.good_turns.ToString()] = endLevelParameters.goodTapsTurn;
                dict[EndLevelParameters.Type.good_jumps.ToString()] = endLevelParameters.goodTapsJump;
                dict[EndLevelParameters.Type.good_teleports.ToString()] = endLevelParameters.goodTapsTeleport;
                dict[EndLevelParameters.Type.good_barriers.ToString()] = endLevelParameters.goodTapsBarrier;
                dict[EndLevelParameters.Type.perfect_taps.ToString()] = endLevelParameters.perfectTaps;
                dict[EndLevelParameters.Type.perfect_turns.ToString()] = endLevelParameters.perfectTapsTurn;
                dict[EndLevelParameters.Type.perfect_jumps.ToString()] = endLevelParameters.perfectTapsJump;
                dict[EndLevelParameters.Type.perfect_teleports.ToString()] = endLevelParameters.perfectTapsTeleport;
                dict[EndLevelParameters.Type.perfect_barriers.ToString()] = endLevelParameters.perfectTapsBarrier;
                dict[EndLevelParameters.Type.taps_total.ToString()] = endLevelParameters.tapsTotalCount;
                dict[EndLevelParameters.Type.turns_total.ToString()] = endLevelParameters.turnsTotalCount;
                dict[EndLevelParameters.Type.jumps_total.ToString()] = endLevelParameters.jumpsTotalCount;
                dict[EndLevelParameters.Type.teleports_total.ToString()] = endLevelParameters.teleportsTotalCount;
                dict[EndLevelParameters.Type.barriers_total.ToString()] = endLevelParameters.barriersTotalCount;
                // The win or fail split uses deathCause, not which handler fired. Because
                // wins_before and losses_before are increased only after this event, adding one
                // here counts the finished run. Example: 4 wins, 1 loss and level_completed send
                // total_wins 5 and total_fails 1.
                if (endLevelParameters.deathCause == EndLevelParameters.DeathCause.level_completed)
                {
                    // Completed runs send an empty death cause instead of the name
                    // level_completed.
                    dict[EndLevelParameters.Type.death_cause.ToString()] = string.Empty;
                    dict[StartLevelParameters.Type.total_wins.ToString()] = startLevelParameters.wins_before + 1;
                    dict[StartLevelParameters.Type.total_fails.ToString()] = startLevelParameters.losses_before;
                }
                else
                {
                    dict[EndLevelParameters.Type.death_cause.ToString()] = endLevelParameters.deathCause.ToString();
                    dict[StartLevelParameters.Type.total_wins.ToString()] = startLevelParameters.wins_before;
                    dict[StartLevelParameters.Type.total_fails.ToString()] = startLevelParameters.losses_before + 1;
                }
                break;

            // run_out_of_lives adds no keys and is sent with the game state only.
            case Event.run_out_of_lives:
                break;
        }
        // The event's member name becomes the tracked event name.
        ZenroraExponeaLib.Exponea.TrackEvent(eventType.ToString(), dict);
    }

    /// <summary>
    /// Builds one text line per entry, so gems_balance with value 5 becomes [ "gems_balance" ] = 5,
    /// with tabs around the equals sign. It logs the event name, entry count and these lines only
    /// when galmelorDebug is set. Keys and values are copied from the same dictionary, whose
    /// collections enumerate in matching order, so index i pairs them correctly.
    /// </summary>
    void EditorDebugLogEvent(string eventName, Dictionary<string, object> dict)
    {
        List<string> dictKeyList = new List<string>(dict.Keys);
        List<object> dictValueList = new List<object>(dict.Values);
        string dictoryString = string.Empty;

        for (int i = 0; i < dictKeyList.Count; i++)
        {
            dictoryString = dictoryString + "\n" + "[ \"" + dictKeyList[i] + "\" ] \t=\t " + dictValueList[i] + ",";
        }

        if (PluginsBinding.Instance.galmelorDebug)
            Debug.Log("[GalmeLor] __<< " + eventName + " >>__ " + "Exponea.TrackEvent: dict.Count = " + dict.Count + ", dict = " + dictoryString + ", Time = " + Time.time);
    }

    /// <summary>
    /// Sends mission_interaction with the game state and the mission details. mission_name must not
    /// be null, since Replace is called on it. The extreme flag maps to "extreme" or "normal".
    /// </summary>
    public void TrackMissionEvent(string mission_id, string mission_name, int mission_value, string mission_level, int mission_reward, bool extreme, MissionActionType action_type)
    {
        if (disableExponea)
            return;

        UpdateGameStateParameters();

        Dictionary<string, object> dict = new Dictionary<string, object>();
        currentGameStateParameters.ToList().ForEach(x => dict.Add(x.Key, x.Value));
        dict["mission_id"] = mission_id;
        // Double quotes are stripped before sending, so Collect "gold" becomes Collect gold.
        dict["mission_name"] = mission_name.Replace("\"", string.Empty);
        dict["mission_value"] = mission_value;
        dict["mission_level"] = mission_level;
        dict["mission_level_type"] = extreme ? "extreme" : "normal";
        dict["mission_reward"] = mission_reward;
        dict["action_type"] = action_type.ToString();
        ZenroraExponeaLib.Exponea.TrackEvent(Event.mission_interaction.ToString(), dict);
    }

    /// <summary>
    /// The reward name is written under both the name and type keys; amount stays an int.
    /// </summary>
    public void TrackRewardEvent(RewardName name, RewardCauseType cause, int amount)
    {
        if (disableExponea)
            return;

        UpdateGameStateParameters();

        Dictionary<string, object> dict = new Dictionary<string, object>();
        currentGameStateParameters.ToList().ForEach(x => dict.Add(x.Key, x.Value));
        dict["name"] = name.ToString();
        dict["cause"] = cause.ToString();
        dict["amount"] = amount;
        dict["type"] = name.ToString();
        ZenroraExponeaLib.Exponea.TrackEvent(Event.reward.ToString(), dict);
    }

    /// <summary>
    /// amount is sent as a string here, unlike the int amount of reward events.
    /// </summary>
    public void TrackVirtualPaymentEvent(string purchasedItem, CauseOfResourcesSpend cause, int amount, TypeOfResourcesSpend type)
    {
        if (disableExponea)
            return;

        UpdateGameStateParameters();

        Dictionary<string, object> dict = new Dictionary<string, object>();
        currentGameStateParameters.ToList().ForEach(x => dict.Add(x.Key, x.Value));
        dict["purchased_item"] = purchasedItem;
        dict["cause"] = cause.ToString();
        dict["amount"] = amount.ToString();
        dict["type"] = type.ToString();
        ZenroraExponeaLib.Exponea.TrackEvent(Event.virtual_payment.ToString(), dict);
    }

    /// <summary>
    /// The caller supplies the event name, for example ad_watched or ad_failed. ad_type is always
    /// "reward video", and level_type follows the current hard-mode flag.
    /// </summary>
    public void TrackVideoAdEvents(Event eventType, VideoAdSource source, string mission_name, string level_name)
    {
        if (disableExponea)
            return;

        UpdateGameStateParameters();

        Dictionary<string, object> dict = new Dictionary<string, object>();
        currentGameStateParameters.ToList().ForEach(x => dict.Add(x.Key, x.Value));
        dict["source"] = source.ToString();
        dict["mission_name"] = mission_name;
        dict["level_name"] = level_name;
        dict["level_type"] = GameManager.Instance.UseHardMode ? "extreme" : "normal";
        dict["ad_type"] = "reward video";
        ZenroraExponeaLib.Exponea.TrackEvent(eventType.ToString(), dict);
    }

    /// <summary>
    /// Records the version the player first ran so that every later event reports it; once saved,
    /// later launches read it back and never recompute it.
    /// </summary>
    private void SetFirstGameVersion()
    {
        firstGameVersion = GameDataManager.PlayerPrefsGetString("firstGameVersion", string.Empty, true);

        // если версия игры не сохранена
        if (string.IsNullOrEmpty(firstGameVersion))
        {
            // When no version is saved yet, a stored first-launch day at or below 17490 maps to
            // "0.1.0" and anything later to the app's current version. A missing first-launch day
            // defaults to 17491, which takes the current-version branch.
            if (GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 17491) <= 17490)
                firstGameVersion = "0.1.0";
            else
                firstGameVersion = PMNativeUtils.GetAppVersion();

            // Saving here makes the chosen value permanent, since later calls find it and skip
            // this branch.
            GameDataManager.PlayerPrefsSetString("firstGameVersion", firstGameVersion, true);
        }
    }
}
