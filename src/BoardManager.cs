/*
 * Shows one UI board at a time in a Unity scene and keeps a stack of visited boards, so that
 * BackBoard and the Escape key can return to an earlier one. SwitchBoard first hides the
 * controller of the outgoing board. When entering the diamond shop or energy board it logs an
 * analytics event. It then records the new board, shows that board's BoardAnim, hides the others
 * or only their controls, and refreshes the new board's controller. After each switch a coroutine
 * waits two frames and, for a few boards, bumps a persisted per-scene counter and reports it.
 * PluginManager touch events move the canvas between displays.
 */
using UnityEngine;
using System.Collections;

public class BoardManager : MonoBehaviour {

    /// <summary>
    /// Enum values double as indexes into boards, so the inspector array must list boards in this
    /// order. Values after gameOver count up implicitly: settings is 3, shop is 4, and so on.
    /// </summary>
    public enum Board { none = -1, levelSelect = 0, gameplay = 1, gameOver = 2, settings, shop, exit, pause, energy, rateMe, loading, tutorial, missions,
                        diamondShop, registerLocalNotifications, languages, shopTutorial, energyTutorial, videoTutorial, redeemCode, continueFromCheckpoint, waitingForIAP, share, wellcomeOffer, skipsShop, reviveShop, dailyBonusRevive, about
                      }
    /// <summary>
    /// Starts as none so that the first SwitchBoard call, to any board, is not rejected as a switch
    /// to the same board.
    /// </summary>
    public Board currentBoard = Board.none;

    public BoardAnim[] boards;

    /// <summary>
    /// After a switch, the top of this stack is always the current board. BackBoard relies on the
    /// entry beneath it being the previous board.
    /// </summary>
    public System.Collections.Stack lastBoards;

    private Canvas canvas;

    /// <summary>
    /// True between a delayed SwitchBoard call and the end of its wait. Any immediate SwitchBoard
    /// made during that time is dropped with an error log.
    /// </summary>
    private bool delaySwitch = false;

    private static BoardManager instance = null;

    /// <summary>
    /// One counter per AdsScene value, stored at index value minus one. Counters are loaded in
    /// Awake and written back to player prefs after each increment.
    /// </summary>
    private int[] belatedAdsSceneCounters = new int[7];

    /// <summary>
    /// Loaded and saved next to the counters as a DateTime binary value.
    /// </summary>
    private System.DateTime lastBelatedAdsSceneCountersDay;

    /// <summary>
    /// Lazily finds the first BoardManager in the scene and caches it. Returns null while none
    /// exists, so callers must tolerate null.
    /// </summary>
    public static BoardManager Instance{
        get{
            if(instance == null){
                instance = FindObjectOfType(typeof(BoardManager)) as BoardManager;

                if (instance == null){
                    return null;
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// The stack is created here, before any SwitchBoard can run. The canvas must be on the same
    /// GameObject for the touch handlers to work.
    /// </summary>
    void Awake() {
        LoadBelatedAdsSceneCounters();
        lastBoards = new System.Collections.Stack();
        canvas = GetComponent<Canvas>();
        PluginManager.EnableAllTouchesEvent += EnableCanvas;
        PluginManager.DisableAllTouchesEvent += DisableCanvas;
    }

    /// <summary>
    /// Unsubscribes from the static events so they do not call back into a destroyed object.
    /// </summary>
    void OnDestroy() {
        PluginManager.EnableAllTouchesEvent -= EnableCanvas;
        PluginManager.DisableAllTouchesEvent -= DisableCanvas;
    }

    void EnableCanvas() {
        // Display 0 is the main display, so the UI becomes visible again.
        canvas.targetDisplay = 0;
    }

    void DisableCanvas() {
        // Moves the canvas to display 1, which takes the UI off the main display while touches are
        // disabled.
        canvas.targetDisplay = 1;
    }

    public bool blockBackButton = false;

    /// <summary>
    /// The flag is set before the coroutine starts. For example, SwitchBoard(gameOver, 1.5f)
    /// followed within 1.5 s by SwitchBoard(shop) drops the shop switch.
    /// </summary>
    public void SwitchBoard(Board toBoard, float delay) {
        delaySwitch = true;
        StartCoroutine(SwitchBoardDelay(toBoard, delay));
    }

    /// <summary>
    /// With a delay of zero or less there is no yield, so Unity runs the switch synchronously
    /// inside StartCoroutine.
    /// </summary>
    IEnumerator SwitchBoardDelay(Board toBoard, float delay) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
        // The flag is cleared before switching; otherwise SwitchBoard would reject this very call.
        delaySwitch = false;
        SwitchBoard(toBoard);
    }

    public void SwitchBoard(Board toBoard) {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("SwitchBoard ::: " + toBoard + ", curr: " + currentBoard);
        // A switch to the current board, or one made during a pending delay, changes nothing,
        // including the history stack.
        if (currentBoard == toBoard || delaySwitch) {
            if (delaySwitch) Debug.LogError("[GalmeLor]: delaySwitch = " + delaySwitch + ", toBoard = " + toBoard);
            return;
        }
        // Revisiting a board already in the history wipes the history, so the stack becomes just
        // that board. For example, levelSelect, shop, then levelSelect leaves only levelSelect.
        // videoTutorial is the one exception, so its history is kept and it may appear twice.
        if (lastBoards.Contains(toBoard)) {
            if (toBoard != Board.videoTutorial) {
                lastBoards.Clear();
            }
        }
        lastBoards.Push(toBoard);

        // currentBoard still holds the outgoing board here, so its controller is hidden before the
        // value is overwritten.
        switch (currentBoard) {
            case Board.settings:
                Settings.Instance.HandleHide();
                break;
            case Board.gameplay:
                GameplayBoardController.Instance.Hide();
                break;
            case Board.levelSelect:
                LevelSelectBoardController.Instance.Hide();
                break;
            case Board.shop:
                Shop.Instance.Hide();
                break;
            case Board.gameOver:
                GameOverBoard.Instance.HandleHide();
                // The share button stays up only when moving on to the share board.
                if (toBoard != Board.share) ScreenshotController.Instance.HideShareButton();
                break;
            case Board.about:
                AboutBoardController.Instance.Hide();
                break;
        }

        // The analytics source is chosen from the board being left. From any board not listed, the
        // static source keeps whatever value it last had.
        if (toBoard == Board.diamondShop) {

            switch (currentBoard) {
                case Board.levelSelect:
                    BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.main_page;
                    break;
                case Board.energy:
                    BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.lives_page;
                    break;
                case Board.missions:
                    BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.mission_page;
                    break;
                case Board.shop:
                    BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.skin_page;
                    break;
                case Board.gameOver:
                    BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.result_page;
                    break;
            }

            BELNERENInfocCalls.GetDiamonds(
                    (int)LevelManager.Instance.currentLevelInfo.levelID,
                    LevelManager.Instance.currentLevelInfo.levelName,
                    MissionsManager.Instance.PlayerLevel,
                    0,
                    BELNERENInfocCalls.getDiamondsSource,
                    BELNERENInfocCalls.GetDiamondsAction.display_interface
                    );

        } else if (toBoard == Board.energy) {

            // Same scheme for the lives event: only levelSelect and gameplay set the source; other
            // origins reuse the previous value.
            switch (currentBoard) {
                case Board.levelSelect:
                    BELNERENInfocCalls.getLivesSource = BELNERENInfocCalls.GetLivesSource.main_page;
                    break;
                case Board.gameplay:
                    BELNERENInfocCalls.getLivesSource = BELNERENInfocCalls.GetLivesSource.begin_level;
                    break;
            }

            BELNERENInfocCalls.GetLives(
                    (int)LevelManager.Instance.currentLevelInfo.levelID,
                    LevelManager.Instance.currentLevelInfo.levelName,
                    MissionsManager.Instance.PlayerLevel,
                    BELNERENInfocCalls.getLivesSource,
                    BELNERENInfocCalls.GetLivesAction.display_interface
                    );

        }

        currentBoard = toBoard;

        // When the new board's BoardAnim has dontHideOther set, the other boards only lose their
        // controls and stay visible behind it as an overlay.
        bool dontHideOther = boards[(int)currentBoard].dontHideOther;

        for (int i = 0; i < boards.Length; i++) {
            if (i == (int)currentBoard) {
                // With disableGUI set, the gameplay BoardAnim is not shown, but its controller is
                // still shown further down.
                if (SettingsDebug.disableGUI) {
                    if (currentBoard == Board.gameplay) {
                    } else {
                        boards[i].Show();
                    }
                } else {
                    boards[i].Show();
                }
            } else {
                if (dontHideOther) {
                    boards[i].HideControls();
                } else {
                    boards[i].Hide();
                }
            }
        }

        // Runs after visibility is set, so each controller refreshes a board that is already
        // shown.
        switch (currentBoard) {
            case Board.gameOver:
                GameOverBoard.Instance.RefreshBoard();
                ScreenshotController.Instance.HandleShowGameOverBoard();
                break;
            case Board.levelSelect:
                BELNERENInfocCalls.InterfaceClickLevels();
                LevelSelectBoardController.Instance.Show();
                break;
            case Board.shop:
                Shop.Instance.Show();
                break;
            case Board.gameplay:
                GameplayBoardController.Instance.Show();
                break;
            case Board.missions:
                MissionsManager.Instance.missionBoardController.UpdateBoard(true);
                break;
            case Board.energy:
                EnergyManager.Instance.Show();
                break;
            case Board.diamondShop:
                DiamondShopController.Instance.UpdateBoard();
                break;
            case Board.languages:
                LanguageManager.Instance.UpdateBoard();
                break;
            case Board.continueFromCheckpoint:
                ContinueFromCheckpointController.Instance.HandleShow();
                break;
            case Board.about:
                AboutBoardController.Instance.Show();
                break;

        }

        // Starts one logging coroutine per successful switch.
        StartCoroutine(LogBelatedAdsScene());
    }

    private void LoadBelatedAdsSceneCounters() {
        // Stored as a string holding the DateTime.ToBinary value. The default "0" means nothing
        // was saved yet, so the current UTC time is used. A stored string that is not numeric
        // makes Convert.ToInt64 throw.
        long lastBelatedAdsSceneCountersDayLong = System.Convert.ToInt64(GameDataManager.PlayerPrefsGetString("lastBelatedAdsSceneCountersDay", "0"));
        if (lastBelatedAdsSceneCountersDayLong == 0) {
            lastBelatedAdsSceneCountersDay = System.DateTime.UtcNow;
        } else {
            lastBelatedAdsSceneCountersDay = System.DateTime.FromBinary(lastBelatedAdsSceneCountersDayLong);
        }

        for (int i = 0; i < belatedAdsSceneCounters.Length; i++) {
            // Reads keys belatedAdsSceneCounters0 through belatedAdsSceneCounters6.
            belatedAdsSceneCounters[i] = GameDataManager.PlayerPrefsGetInt("belatedAdsSceneCounters" + i);
        }
    }

    private void SaveBelatedAdsSceneCounters() {
        GameDataManager.PlayerPrefsSetString("lastBelatedAdsSceneCountersDay", lastBelatedAdsSceneCountersDay.ToBinary().ToString());
        for (int i = 0; i < belatedAdsSceneCounters.Length; i++) {
            GameDataManager.PlayerPrefsSetInt("belatedAdsSceneCounters" + i, belatedAdsSceneCounters[i]);
        }
    }

    private IEnumerator LogBelatedAdsScene() {
        // currentBoard is read only after two end-of-frame waits. If another switch happens in
        // between, the later board is the one logged.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        var eventToLog = BELNERENInfocCalls.AdsScene.empty;
        switch (currentBoard) {
            case Board.energy:
                // Inside a loaded, running level this counts as a free-life offer; otherwise it
                // counts as the store scene.
                if (LevelManager.Instance.isLevelLoaded && GameManager.Instance.IsPlaying) {
                    eventToLog = BELNERENInfocCalls.AdsScene.get_free_hp;
                } else {
                    eventToLog = BELNERENInfocCalls.AdsScene.get_hp_in_ball_store;
                }
                break;
            case Board.reviveShop:
                if (LevelManager.Instance.isLevelLoaded && GameManager.Instance.IsPlaying) {
                    eventToLog = BELNERENInfocCalls.AdsScene.revive;
                } else {
                    eventToLog = BELNERENInfocCalls.AdsScene.get_hearts_in_heart_store;
                }
                break;
            case Board.missions:
                eventToLog = BELNERENInfocCalls.AdsScene.skip_mission;
                break;
            case Board.gameOver:
                eventToLog = BELNERENInfocCalls.AdsScene.end_of_level;
                break;
        }
        if (eventToLog != BELNERENInfocCalls.AdsScene.empty) {
            // An AdsScene value of 3 uses slot 2. Because the array holds seven slots, logged
            // scenes must have values 1 to 7.
            int belatedAdsSceneCountersIndex = (int)eventToLog - 1;
            belatedAdsSceneCounters[belatedAdsSceneCountersIndex]++;
            BELNERENInfocCalls.Ads(
                eventToLog,
                BELNERENInfocCalls.AdsType.reward_video,
                BELNERENInfocCalls.AdsAction.belated_ads_scene,
                true,
                belatedAdsSceneCounters[belatedAdsSceneCountersIndex]
            );
            // Persisted after each increment, so the count survives restarts.
            SaveBelatedAdsSceneCounters();
        }
    }

    /// <summary>
    /// Pops the current board, then the previous one; SwitchBoard pushes the previous board again.
    /// For example, levelSelect, shop, diamondShop becomes levelSelect, shop, with shop shown. With
    /// one or no entries it only logs an error.
    /// </summary>
    public void BackBoard() {
        Board backToBoard = Board.none;
        if (lastBoards.Count > 1) {
            lastBoards.Pop();
            backToBoard = (Board)lastBoards.Pop();
            SwitchBoard(backToBoard);
        } else{
            Debug.LogError("[GalmeLor] lastBoards.Count<=1");
            return;
        }
    }

    /// <summary>
    /// Polls for the Escape key being released each frame, which is Android's back button, unless
    /// blockBackButton is set. Boards not listed ignore the key.
    /// </summary>
    void Update(){
        if (!blockBackButton && Input.GetKeyUp (KeyCode.Escape)) {
            switch(currentBoard){
                case Board.levelSelect:
                    SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
                    SwitchBoard(BoardManager.Board.exit);
                    break;
                
                case Board.settings:
                    GameManager.Instance.BackButton();
                    break;
                
                case Board.energy:
                    // The close click is logged with the source saved when the energy board was
                    // opened.
                    BELNERENInfocCalls.GetLives(
                        (int)LevelManager.Instance.currentLevelInfo.levelID,
                        LevelManager.Instance.currentLevelInfo.levelName,
                        MissionsManager.Instance.PlayerLevel,
                        BELNERENInfocCalls.getLivesSource,
                        BELNERENInfocCalls.GetLivesAction.close_click
                    );
                    GameManager.Instance.BackButton();
                    break;
                case Board.gameOver:
                    GameManager.Instance.ShowLevelsBoard();
                    break;
                // When the game is not playing, this goes to level select. When playing and not
                // paused, it pauses. When already paused, it does nothing here.
                case Board.gameplay:
                    if(!GameManager.Instance.IsPlaying){
                        GameManager.Instance.ShowLevelsBoard();
                    } else if(!GameManager.Instance.paused){
                        GameManager.Instance.SetPause(true);
                    }
                    break;
                case Board.pause:
                    GameManager.Instance.PauseButtonResume();
                    break;
                case Board.exit:
                    GameManager.Instance.BackButton();
                break;
                case Board.continueFromCheckpoint:
                    ContinueFromCheckpointController.Instance.BackButton();
                break;
                case Board.shop:
                case Board.rateMe:
                case Board.tutorial:
                case Board.missions:
                case Board.registerLocalNotifications:
                case Board.languages:
                    GameManager.Instance.BackButton();
                    break;
                case Board.diamondShop:
                    // The return click is reported with the source stored when the diamond shop
                    // was entered.
                    BELNERENInfocCalls.GetDiamonds(
                        (int)LevelManager.Instance.currentLevelInfo.levelID,
                        LevelManager.Instance.currentLevelInfo.levelName,
                        MissionsManager.Instance.PlayerLevel,
                        0,
                        BELNERENInfocCalls.getDiamondsSource,
                        BELNERENInfocCalls.GetDiamondsAction.return_click
                    );
                    GameManager.Instance.BackButton();
                    break;
                case Board.videoTutorial:
                    VideoTutorialController.Instance.BackButton();
                    break;
                case Board.share:
                    GameManager.Instance.BackButton();
                    break;
                case Board.dailyBonusRevive:
                    // Back on this board accepts the daily bonus revive before leaving.
                    ReviveManager.Instance.ReviveDailyBonusButtonOk();
                    GameManager.Instance.BackButton();
                    break;
                case Board.reviveShop:
                    GameManager.Instance.BackButton();
                    break;
                case Board.about:
                    GameManager.Instance.BackButton();
                    break;
            }
        }
    }

}
