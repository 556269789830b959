/*
 * Central game-flow controller. It subscribes to LevelManager's load and start events and turns
 * them into game start, game over, level win and pause transitions. It also drives BoardManager to
 * switch screens for those transitions and for the UI button handlers below. The flags gameOver,
 * levelWin, paused, IsPlaying and continueGame are shared across methods: continueGame is set
 * before a reload so the load and start handlers can resume at a checkpoint, and gameOver/levelWin
 * stop GameOver from running twice. It also counts sessions and retention days from app
 * pause/resume timestamps saved through GameDataManager, and sends them to analytics only once
 * PluginManager reports ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    /// <summary>
    /// Lazily looks up the scene's GameManager on first access and caches it; it returns null when
    /// none exists, so callers made before the object is in the scene get nothing.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public enum GameOverType { defaultFalling, explosion, jumpFalling, pauseMenu, missclickFalling };

    /// <summary>
    /// Set to true by GamePlayNextLevel when another level follows the current one in the list;
    /// nothing in this class clears it.
    /// </summary>
    public static bool blockButtons;

    public Scroller shopBallsScroller;
    public Scroller shopHatsScroller;
    public RateMeController rateMeController;
    public PauseBoardController pauseBoardController;

    /// <summary>
    /// Callbacks raised at the matching transitions: start in GameStart, over in GameOver
    /// (including quits from the pause menu), win in GameLevelWin, and pause/unpause in SetPause.
    /// OnGameUnpause is also raised by ClearPauseFlag.
    /// </summary>
    public System.Action OnGameStart;
    public System.Action OnGameOver;
    public System.Action OnGameLevelWin;
    public System.Action OnGamePause;
    public System.Action OnGameUnpause;

    /// <summary>
    /// Pause buttons are shown only while a level is actively played, and hidden on load, pause and
    /// game over.
    /// </summary>
    public GuiRectAnim[] pauseButton;
    public GameObject gpgsButton;

    public int currentLevelID;

    public ShopTutorialController shopTutorialController;
    public EnergyTutorialController energyTutorialController;

    /// <summary>
    /// Recomputed by UpdateDaysStatistics: days since the first launch day, and the session number
    /// stored in prefs.
    /// </summary>
    public int todayRetentionDay;
    public int sessionCount;

    /// <summary>
    /// True only while resuming from a checkpoint: set by GameContinueCurrentLevel, read by the
    /// load/start handlers and GameStart, and cleared on game over, win and return to level select.
    /// </summary>
    public bool continueGame;

    /// <summary>
    /// Updated only for real deaths, not for a quit from the pause menu.
    /// </summary>
    public GameOverType gameOverType;
    public bool gameOver;
    public bool levelWin;
    public bool paused;
    public int continueGameFromBrick;

    private float lastBackButtonUseTime;
    /// <summary>
    /// -1 means no app pause has been recorded yet, so the first UpdateDaysStatistics call always
    /// counts as a new session.
    /// </summary>
    private int lastApplicationPauseTime = -1;
    /// <summary>
    /// Minimum gap, in unscaled seconds, between two accepted back-button presses.
    /// </summary>
    private float blockBackButtonTime = 1f;

    public bool UseHardMode
    {
        get { return LevelSelectBoardController.Instance.CurrentLevelHardMode; }
    }

    /// <summary>
    /// True from GameStart until GameOver or GameLevelWin; OnApplicationPause uses it to decide
    /// whether to pause gameplay.
    /// </summary>
    public bool IsPlaying { get; private set; }

    void Awake()
    {
        BELNERENProvider.InitBELNEREN();
        // Each launch starts a new session id before the first reporting calls below use it.
        BELNERENInfocCalls.infocSessionID++;

        BELNERENInfocCalls.DancingBallPublic();
        BELNERENInfocCalls.GameShowStart();

        // Invoke locates the method by its string name, so renaming After5SecondInfocCall silently
        // stops this call.
        Invoke("After5SecondInfocCall", 5);
    }

    private void After5SecondInfocCall() {
        BELNERENInfocCalls.ServiceActive();
    }

    void Start()
    {
        // These subscriptions are the only route into HandleOnLevelLoadStart, HandleOnLevelLoaded
        // and HandleOnLevelStarts, so level flow depends on Start having run.
        LevelManager.Instance.OnLevelLoadStarts += HandleOnLevelLoadStart;
        LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoaded;
        LevelManager.Instance.OnLevelStarts += HandleOnLevelStarts;

        DetectAndroidPerformance.Instance.PrintDetails();
        DetectAndroidPerformance.Instance.AdjustFramerate();

        // The component stays disabled until HandleOnLevelStarts turns it back on.
        enabled = false;

        // On startup the prelude video plays if one is available; otherwise the level select board
        // opens directly.
        if (VideoTutorialController.IsVideoAvailable(LevelManager.LevelID.Prelude))
            VideoTutorialController.Instance.Show(LevelManager.LevelID.Prelude);
        else
        {
            
            BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect, 0.5f);
        }
        // Day and session statistics need the plugin layer, so they run now if it is ready or are
        // deferred to its ready event.
        if (PluginManager.IsPluginManagerReady)
            PMIsReady();
        else
            PluginManager.PluginManagerIsReadyEvent += PMIsReady;
    }

    private void PMIsReady()
    {
        // A stored 0 means no first-launch day has been saved, so the current day is written only
        // once and becomes day 0 for retention.
        if (GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0) == 0)
            GameDataManager.SetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays());

        UpdateDaysStatistics();

        GameDataManager.SetInt(GameDataManager.PrefsType.UserLastGamePlayedDate, GameTimer.Instance.GetNowSeconds());
    }

    /// <summary>
    /// Going to the background during active, unpaused play pauses the game. Returning to the
    /// foreground updates the statistics before the timestamp is overwritten, so the elapsed time
    /// measured there is the time spent away.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (paused == false && IsPlaying)
			{
                if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] OnApplicationPause ::: SetPause( true );");
                SetPause(true);
			}
        }
        else
            UpdateDaysStatistics();

        lastApplicationPauseTime = GameTimer.Instance.GetNowSeconds();
    }

    /// <summary>
    /// Two thresholds apply to the time since the last app pause. At 60 seconds or more a new
    /// session id is started; at newSessionTriggerInSeconds or more the stored session number goes
    /// up. Example: paused at 1000 s, resumed at 1090 s, trigger 300 gives a new session id but no
    /// new session count.
    /// </summary>
    private void UpdateDaysStatistics()
    {
        if (lastApplicationPauseTime == -1 || GameTimer.Instance.GetNowSeconds() - lastApplicationPauseTime >= 60)
        {
            BELNERENInfocCalls.infocSessionID++;
        }

        // Example: first launch day 100 and today day 103 gives retention day 3.
        todayRetentionDay = GameTimer.Instance.GetNowDays() - GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0);
        sessionCount = GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber, 0);

        if (lastApplicationPauseTime == -1 || GameTimer.Instance.GetNowSeconds() - lastApplicationPauseTime >= PluginsBinding.Instance.newSessionTriggerInSeconds)
        {
            // The count is increased and saved even before the plugin layer is ready; only the
            // analytics event waits for it.
            sessionCount++;
            lastApplicationPauseTime = GameTimer.Instance.GetNowSeconds();

            GameDataManager.SetInt(GameDataManager.PrefsType.SessionNumber, sessionCount);

            if (PluginManager.IsPluginManagerReady)
            {
                EventManager.TrackGAEvent(EventManager.GAEventType.Session, sessionCount);
                if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] Session: " + sessionCount);
            }
        }

        // Without the plugin layer the retention event cannot be sent, so the method stops here
        // and will try again on the next resume.
        if (!PluginManager.IsPluginManagerReady)
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] (PMRE FALSE) ___ UpdateDaysStatistics: ___ GetNowDays() = " + GameTimer.Instance.GetNowDays() + ", todayRetentionDay = " + todayRetentionDay + ", FirstLaunchDay: " + GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0));
            return;
        }


        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] PrefsType.LastRetentionSendDay: " + GameDataManager.GetInt(GameDataManager.PrefsType.LastRetentionSendDay, -1) + ", todayRetentionDay = " + todayRetentionDay);
        // A retention event is sent at most once per retention day. The stored session number is
        // then reset to 0, so the next counted session that day reports 1.
        if (GameDataManager.GetInt(GameDataManager.PrefsType.LastRetentionSendDay, -1) != todayRetentionDay)
        {
            GameDataManager.SetInt(GameDataManager.PrefsType.LastRetentionSendDay, todayRetentionDay);
            EventManager.TrackGAEvent(EventManager.GAEventType.Retention, todayRetentionDay);
            GameDataManager.SetInt(GameDataManager.PrefsType.SessionNumber, 0);

            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] Retention: " + todayRetentionDay);
        }

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] (PMRE TRUE) _______ UpdateDaysStatistics: _______ GetNowDays() = " + GameTimer.Instance.GetNowDays() + ", todayRetentionDay = " + todayRetentionDay + ", sessionCount = " + sessionCount + ", elapsedSeconds: " + (GameTimer.Instance.GetNowSeconds() - lastApplicationPauseTime) + ", newSessionTriggerInSeconds = " + PluginsBinding.Instance.newSessionTriggerInSeconds + ", FirstLaunchDay: " + GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0));
    }

    /// <summary>
    /// Remembers the level id for later progression events and applies the level's background
    /// colors before loading finishes.
    /// </summary>
    void HandleOnLevelLoadStart(int levelID)
    {
        currentLevelID = levelID;
        SceneLookManager.Instance.SetBgColors(GameColorManager.Instance.GetBgColor());
    }

    void HandleOnLevelLoaded(int levelID)
    {
        // When resuming from a checkpoint, every AnimationPlay that listens persistently on the
        // depth-0 brick's OnBall event is moved to 0.25 s before the timer's start time. The scene
        // then shows the checkpoint state before play begins.
        if (continueGame)
        {
            Brick brick = SceneLookManager.Instance.GetBrickWithDepth(0);

            for (int i = 0; i < brick.OnBall.GetPersistentEventCount(); i++)
            {
                AnimationPlay aPlay = brick.OnBall.GetPersistentTarget(i) as AnimationPlay;
                if (aPlay != null)
                    aPlay.SetCursorToTime(GameTimer.Instance.StartTime - 0.25f);
            }
        }

        // The view is reset and the gameplay board shown, but pause buttons stay hidden until
        // GameStart shows them.
        CameraMove.Instance.SetStartRotation();

        if (BoardManager.Instance != null)
            BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);


        for (int i = 0; i < pauseButton.Length; i++)
        {
            pauseButton[i].Hide();
        }
    }

    void HandleOnLevelStarts(int levelID)
    {
        // Re-enables the component that Start disabled.
        enabled = true;

        // Runs the same brick animations from the checkpoint time set in HandleOnLevelLoaded, so
        // they line up with the resumed timer.
        if (continueGame)
        {
            Brick brick = SceneLookManager.Instance.GetBrickWithDepth(0);

            for (int i = 0; i < brick.OnBall.GetPersistentEventCount(); i++)
            {
                AnimationPlay aPlay = brick.OnBall.GetPersistentTarget(i) as AnimationPlay;
                if (aPlay != null)
                    aPlay.PlayFromTime(GameTimer.Instance.StartTime - 0.25f);
            }
        }
        GameStart();
    }

    public void GameStart()
    {
        // Clears the results of the previous attempt; GameOver uses these flags to reject repeat
        // calls.
        gameOver = false;
        levelWin = false;

        for (int i = 0; i < pauseButton.Length; i++)
        {
            pauseButton[i].Show();
        }

        LevelSelectBoardController.Instance.needToClearCurrentLevelTemporaryUnlocked = true;

        IsPlaying = true;

        EventManager.LogProgressionEvent(GAProgressionStatus.Start, currentLevelID);

        // Continuing from a checkpoint costs no energy; only a fresh start or a plain restart uses
        // energy.
        if (!continueGame)
            EnergyManager.Instance.DecreaseEnergy();

        if (OnGameStart != null)
            OnGameStart();

        EventManager.OnLevelStartAppsFlyerLogEvents();
    }

    /// <summary>
    /// IsPlaying is cleared before the guard, so even a repeat call stops play. The rest runs only
    /// once per attempt. A pauseMenu quit only records a quit result; it shows no game-over board
    /// and saves no progress. Any other type records a loss, logs the failure and progress, saves
    /// it and shows the game-over or checkpoint board.
    /// </summary>
    public void GameOver(GameOverType type = GameOverType.defaultFalling)
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("GameOver: IsPlaying = " + IsPlaying + ", gameOver = " + gameOver + ", levelWin = " + levelWin);
        IsPlaying = false;

        if (gameOver || levelWin)
            return;

        continueGame = false;
        GameTimer.Instance.startStep = 0;
         
        if (type == GameOverType.pauseMenu)
        {
            ExponeaManager.Instance.endLevelParameters.levelResult = ExponeaManager.EndLevelParameters.LevelResult.quit;
        }
        else
        {
            ExponeaManager.Instance.endLevelParameters.levelResult = ExponeaManager.EndLevelParameters.LevelResult.loss;

            if (!levelWin)
            {
                EventManager.LogProgressionEvent(GAProgressionStatus.Fail, currentLevelID);
                MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.finishPercent, (int)GameplayProgressController.Instance.currentProgress);
            }

            if (GameplayProgressController.Instance)
                GameplayProgressController.Instance.SaveProgress();

            gameOverType = type;
            ShowGameOverBoard();
        }

        // Setting this after the board is shown makes any further GameOver call return early until
        // the next GameStart.
        gameOver = true;

        for (int i = 0; i < pauseButton.Length; i++)
            pauseButton[i].Hide();

        if (OnGameOver != null)
            OnGameOver();

        TutorialManager.Instance.ShowGameOverCause();
        EventManager.OnLevelFailAppsFlyerLogEvents();
    }

    /// <summary>
    /// The win is recorded, progress saved and the result board shown. gameOver and levelWin are
    /// both set, so a later GameOver call does nothing.
    /// </summary>
    public void GameLevelWin()
    {
        continueGame = false;
        GameTimer.Instance.startStep = 0;

        ExponeaManager.Instance.endLevelParameters.levelResult = ExponeaManager.EndLevelParameters.LevelResult.win;

        // Completion is reported, and the retry counter for this level and difficulty advanced,
        // only when the saved progress for the level and mode has reached 100.
        if (GameDataManager.Instance.GetLevelProgress((int)LevelManager.Instance.currentLevelInfo.levelID, Instance.UseHardMode) >= 100)
        {
            string levelDifficulty = Instance.UseHardMode ? "extreme" : "normal";
            BELNERENInfocCalls.LevelComplete((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, levelDifficulty, MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.retryAmountForLevelID((int)LevelManager.Instance.currentLevelInfo.levelID, levelDifficulty ), PerfectTimeManager.Instance.CrownsCount);
            BELNERENInfocCalls.retryAmountIncreaseForLevelID((int)LevelManager.Instance.currentLevelInfo.levelID, levelDifficulty);
        }  

        IsPlaying = false;
        levelWin = true;
        gameOver = true;

        if (GameplayProgressController.Instance)
            GameplayProgressController.Instance.SaveProgress();

        ShowGameOverBoard();
        EventManager.LogProgressionEvent(GAProgressionStatus.Complete, currentLevelID);

        MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.crowns, PerfectTimeManager.Instance.CrownsCount);
        MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.finishPercent, (int)GameplayProgressController.Instance.currentProgress);

        // Winning with music turned off counts toward the win-without-music mission.
        if (!SoundManager.Instance.music_on)
            MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.winWithoutMusic, 1);

        if (OnGameLevelWin != null)
            OnGameLevelWin();

        EventManager.OnLevelWinAppsFlyerLogEvents();
    }

    /// <summary>
    /// The pause-button handler ignores taps during the resume countdown and after the attempt has
    /// ended, then pauses through SetPause.
    /// </summary>
    public void SetPauseButton()
    {
        if (paused)
            return;

        if (pauseBoardController.countdownIsRunning)
            return;

        if (gameOver)
            return;

        if (levelWin)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] SetPauseButton ::: SetPause( true );");
        SetPause(true);
    }

    /// <summary>
    /// Calls with the current state are ignored. Pausing stops the player mover and camera, sets
    /// timeScale to 0 and shows the pause board; unpausing reverses each step. GameTimer is told
    /// the final state last.
    /// </summary>
    public void SetPause(bool state)
    {
        if (paused == state)
            return;

        paused = state;
        
        if (paused)
        {
            PlayerMovingTowards.Instance.enabled = false;
            CameraMove.Instance.enabled = false;
            // With timeScale at 0, anything that must keep running while paused has to use
            // unscaled or realtime waits, as the coroutines below do.
            Time.timeScale = 0.0f;
      

            for (int i = 0; i < pauseButton.Length; i++)
            {
                pauseButton[i].Hide();
            }
            BoardManager.Instance.SwitchBoard(BoardManager.Board.pause);
            PerfectTimeManager.Instance.guiAnim.Hide();

            if (OnGamePause != null)
                OnGamePause();

            GameplayProgressController.Instance.HidePathMarkersRenderers();
        }
        else
        {
            PlayerMovingTowards.Instance.enabled = true;
            CameraMove.Instance.enabled = true;
            Time.timeScale = 1.0f;


            for (int i = 0; i < pauseButton.Length; i++)
            {
                pauseButton[i].Show();
            }
            BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
            PerfectTimeManager.Instance.guiAnim.Show();

            if (OnGameUnpause != null)
                OnGameUnpause();

            GameplayProgressController.Instance.ShowPathMarkersRenderers();
        }

        GameTimer.Instance.SetPause(paused);
    }

    /// <summary>
    /// Resets the paused state and restores movement, camera and time scale without touching
    /// boards, pause buttons, the perfect-time GUI or GameTimer. Callers must handle those
    /// themselves.
    /// </summary>
    public void ClearPauseFlag()
    {
        if (paused)
        {
            PlayerMovingTowards.Instance.enabled = true;
            CameraMove.Instance.enabled = true;
            Time.timeScale = 1.0f;
            paused = false;

            if (OnGameUnpause != null)
                OnGameUnpause();

            GameplayProgressController.Instance.ShowPathMarkersRenderers();
        }
    }

    public void MenuPlayButtonDown()
    {
        EventManager.TrackEvent(EventManager.EventType.main_menu_play, string.Empty, -1);

        ShowLevelsBoard();
    }

    public void GpgsButtonDown()
    {
        Application.OpenURL("market://details?id=com.example.game");
    }

    /// <summary>
    /// Ignored while LevelManager is busy loading. Otherwise it abandons any checkpoint resume,
    /// records a back event for the board being left, cancels and unloads the level, and returns to
    /// level select.
    /// </summary>
    public void ShowLevelsBoard()
    {
        if (LevelManager.IsBusy)
            return;

        continueGame = false;
        GameTimer.Instance.startStep = 0;

        if (BoardManager.Instance.currentBoard == BoardManager.Board.gameplay)
            EventManager.TrackGAEvent(EventManager.GAEventType.ScrLevelStart_Back, LevelManager.Instance.currentLevelInfo.levelName);
        else if (BoardManager.Instance.currentBoard == BoardManager.Board.gameOver)
		{
            EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Back, LevelManager.Instance.currentLevelInfo.levelName, Instance.levelWin);
            BELNERENInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, Instance.UseHardMode ? "extreme" : "normal", BELNERENInfocCalls.ReviveAction.close_btn, BELNERENInfocCalls.GetReviveTimes());
            BELNERENInfocCalls.ClearReviveTimes();
		}

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        LevelManager.Instance.CancelLevelStart();
        LevelManager.Instance.UnloadLoadedLevel();
        BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
        FadePlaneAndLoadingInfoControler.Instance.Hide();
    }

    /// <summary>
    /// continueGame is not changed here, so the reload resumes at the checkpoint only if the caller
    /// set it first, as GameContinueCurrentLevel does.
    /// </summary>
    public void GameRestartCurrentLevel()
    {
        if (LevelManager.IsBusy)
            return;

        ExponeaManager.Instance.startLevelParameters.startCause = ExponeaManager.StartLevelParameters.StartCause.retry;

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Replay, LevelManager.Instance.currentLevelInfo.levelName, Instance.levelWin);

        BoardManager.Instance.SwitchBoard(BoardManager.Board.loading);
        LevelManager.Instance.UnloadLoadedLevel();
        LevelManager.Instance.ReloadLevel();
    }

    public void GamePlayNextLevel()
    {
        // The level select board is told to advance automatically only if the current level is not
        // the last in the list. Example: with 10 levels, index 8 advances and index 9 does not.
        if (LevelManager.Instance.GetIndexOfLevelInfo(LevelManager.Instance.currentLevelInfo) < LevelManager.Instance.levelsInfoList.Count - 1)
        {
            LevelSelectBoardController.Instance.automaticShowNextLevel = true;
            blockButtons = true;
        }

        ShowLevelsBoard();
    }

    public void GameContinueCurrentLevel()
    {
        // Only valid from the continue-from-checkpoint board; from any other board the call does
        // nothing.
        if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
            return;

        continueGame = true;
        GameRestartCurrentLevel();
    }

    public void ShowSettings()
    {
        BELNERENInfocCalls.InterfaceClickSettings();

        EventManager.TrackEvent(EventManager.EventType.main_menu_settings, string.Empty, -1);
        EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_SettingsButton);

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.settings);
        Settings.Instance.HandleShow();
    }

    public void ShowMissionsPanel()
    {
        BELNERENInfocCalls.InterfaceClickMissions();

        // Picks the analytics event and mission-scene tag from the board the panel is opened from;
        // other boards record neither.
        switch (BoardManager.Instance.currentBoard)
        {
            case BoardManager.Board.levelSelect:
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_ChestButton);
                BELNERENInfocCalls.missionsSystemScene = BELNERENInfocCalls.MissionsSystemScene.main_page;
                break;
            case BoardManager.Board.gameplay:
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrLevelStart_Chest, LevelManager.Instance.currentLevelInfo.levelName);
                BELNERENInfocCalls.missionsSystemScene = BELNERENInfocCalls.MissionsSystemScene.enter_at_result_page;
                break;
            case BoardManager.Board.gameOver:
                if (MissionsManager.Instance.AllMissionsAreDone && MissionsManager.Instance.WaitingForOpenChest)
                    EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_openChestTap, LevelManager.Instance.currentLevelInfo.levelName, Instance.levelWin);
                else
                    EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Chest, LevelManager.Instance.currentLevelInfo.levelName);
                BELNERENInfocCalls.missionsSystemScene = BELNERENInfocCalls.MissionsSystemScene.enter_at_result_page;
                break;
            case BoardManager.Board.pause:
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Chest, LevelManager.Instance.currentLevelInfo.levelName);
                BELNERENInfocCalls.missionsSystemScene = BELNERENInfocCalls.MissionsSystemScene.pause_scene;
                break;
        }

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.missions);
    }

    public void ShowShop()
    {
        BELNERENInfocCalls.InterfaceClickSkins();
        BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.empty, BELNERENInfocCalls.PurchaseAction.display, string.Empty, 0, string.Empty, string.Empty);

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.shop);
    }

    public void HideShop()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
    }

    public void ExitGameYes()
    {
        // Mission data is saved before Application.Quit so progress is not lost on exit.
        MissionsManager.Instance.SaveMissionsData();
        BELNERENInfocCalls.GameShowClose();
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        Application.Quit();
    }
    public void ExitGameNo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
    }

    /// <summary>
    /// Ad caching runs in every case. If no ContinueFromCheckpointController exists, no board is
    /// shown here; otherwise the checkpoint offer is shown when allowed, else the game-over board.
    /// </summary>
    void ShowGameOverBoard()
    {
        PluginsBinding.Instance.CacheAdsOnAppStarts();

        if (ContinueFromCheckpointController.Instance)
        {
            if (ContinueFromCheckpointController.Instance.CanShow())
                BoardManager.Instance.SwitchBoard(BoardManager.Board.continueFromCheckpoint);
            else
                GameOverBoard.Instance.Show();
        }
    }

    public void ShowTutorialControlls(float delay)
    {
        StartCoroutine(ShowTutorialControllsAfter(delay));
    }
    /// <summary>
    /// Uses a realtime wait so the delay still passes while timeScale is 0, then shows the tutorial
    /// board and re-enables the back button.
    /// </summary>
    public IEnumerator ShowTutorialControllsAfter(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        BoardManager.Instance.boards[(int)BoardManager.Board.tutorial].Show();
        BoardManager.Instance.blockBackButton = false;
    }

    public void LoadDevelopementLevel(int developementLevelID)
    {
        LevelManager.Instance.LoadLevel(developementLevelID);
    }
    public void StartLevelGameplay()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] StartLevelGameplay");
        LevelManager.Instance.StartLevelGameplay();
    }
    /// <summary>
    /// Ignored during the resume countdown. It ends the attempt as a pauseMenu quit, so no
    /// game-over board appears, then goes to level select.
    /// </summary>
    public void PauseButtonMenu()
    {
        if (pauseBoardController.countdownIsRunning)
            return;

        continueGame = false;
        GameTimer.Instance.startStep = 0;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.quit;
        GameOver(GameOverType.pauseMenu);
        EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Menu, LevelManager.Instance.currentLevelInfo.levelName);

        ShowLevelsBoard();

        PluginsBinding.Instance.CacheAdsOnAppStarts();
    }
    /// <summary>
    /// Same quit handling as PauseButtonMenu, but reloads the current level instead of leaving.
    /// </summary>
    public void PauseButtonRestart()
    {
        if (pauseBoardController.countdownIsRunning)
            return;

        continueGame = false;
        GameTimer.Instance.startStep = 0;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.quit;
        GameOver(GameOverType.pauseMenu);
        EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Restart, LevelManager.Instance.currentLevelInfo.levelName);

        GameRestartCurrentLevel();
    }
    /// <summary>
    /// Resuming starts the pause board's countdown instead of unpausing here.
    /// </summary>
    public void PauseButtonResume()
    {
        if (pauseBoardController.countdownIsRunning)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Resume, LevelManager.Instance.currentLevelInfo.levelName);

        pauseBoardController.StartCountdown();
    }

    /// <summary>
    /// Chooses the analytics event by context: in a loaded level, whether the attempt has ended;
    /// outside a level, whether the panel opened because Play was pressed with no energy.
    /// </summary>
    public void ShowEnergyPanel(bool zeroEnergyAfterPlayButton = false)
    {
        BELNERENInfocCalls.InterfaceClickLives();
        BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.empty, BELNERENInfocCalls.PurchaseAction.display, string.Empty, 0, string.Empty, string.Empty);

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        if (LevelManager.Instance.isLevelLoaded)
        {
            if (Instance.gameOver)
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Energy, LevelManager.Instance.currentLevelInfo.levelName, Instance.levelWin);
            else
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrLevelStart_Energy, LevelManager.Instance.currentLevelInfo.levelName);
        }
        else if (zeroEnergyAfterPlayButton)
            EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_PlayGameShowEnergy, LevelManager.Instance.GetLevelInfoWithIndex(LevelSelectBoardController.Instance.currentLevelIndexOnList).levelName);
        else
            EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_EnergyButton);

        BoardManager.Instance.SwitchBoard(BoardManager.Board.energy);

        // The popup coroutine is stopped and restarted by name, so only one runs at a time; the
        // names must match ShowEnergyTutorialPopup.
        if (zeroEnergyAfterPlayButton && energyTutorialController.CanShow())
        {
            StopCoroutine("ShowEnergyTutorialPopup");
            StartCoroutine("ShowEnergyTutorialPopup");
        }
    }

    /// <summary>
    /// Hides the energy board's controls, then shows the energy tutorial 1.2 s of real time later,
    /// even while the game is paused.
    /// </summary>
    IEnumerator ShowEnergyTutorialPopup()
    {
        BoardManager.Instance.boards[(int)BoardManager.Board.energy].HideControls();
        yield return new WaitForSecondsRealtime(1.2f);
        energyTutorialController.Show();
    }

    public void BackButton()
    {
        // Debounce using unscaled time so it works while paused. Example: last accepted press at
        // 10.0 s; a press at 10.6 s is ignored and one at 11.2 s is accepted.
        if (lastBackButtonUseTime + blockBackButtonTime > Time.unscaledTime)
            return;

        lastBackButtonUseTime = Time.unscaledTime;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        // Only the energy, missions and settings boards record a back event; BackBoard is called
        // for every board.
        switch (BoardManager.Instance.currentBoard)
        {
            case BoardManager.Board.energy:
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Back);
                break;
            case BoardManager.Board.missions:
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrMissionScreen_BackButton);
                break;
            case BoardManager.Board.settings:
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrSettings_SMBack);
                break;
        }

        Debug.Log("Button Back; currentBoard = " + BoardManager.Instance.currentBoard + ", IsPlaying = " + IsPlaying);
        BoardManager.Instance.BackBoard();
    }

    public void RestoreIAppButton()
    {
        BELNERENInfocCalls.InterfaceClickRestorePurchase();
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        PluginsBinding.Instance.RestoreInapps();
    }

    public void ShowDiamondShop()
    {
        BELNERENInfocCalls.InterfaceClickDiamonds();
        BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.empty, BELNERENInfocCalls.PurchaseAction.display, string.Empty, 0, string.Empty, string.Empty);

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.diamondShop);
    }

    public void ShowLeaderboards()
    {
        BELNERENInfocCalls.InterfaceClickLeaderboards();
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        PluginsBinding.Instance.ShowLeaderboard(PluginsBinding.LeaderboardName.PlayerLevel);
    }

    public void ShowReviveShop()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        // A pending daily bonus revive takes priority over opening the revive shop.
        if (ReviveManager.Instance.CheckIfNeedToShowDailyBonus())
            ReviveManager.Instance.ShowDailyBonusRevive();
        else
        {
            ReviveManager.Instance.UpdateShopBoard();
            BoardManager.Instance.SwitchBoard(BoardManager.Board.reviveShop);
        }
    }
}
