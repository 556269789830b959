/*
 * Tracks checkpoints as the ball's progress passes fixed fractions of the level, and offers a
 * revive from the last one after a loss. Update records the brick depth of each newly reached
 * checkpoint in GameManager.continueGameFromBrick. CanShow and HandleShow use that depth to open
 * the board, whose countdown gives up by itself when time runs out. ContinueButton checks revives
 * and energy, then HideBoardAndContinueGame spends a revive and resumes from the stored brick.
 * Every path that does not continue ends in GiveUp and the game-over board.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ContinueFromCheckpointController : MonoBehaviour
{
    private static ContinueFromCheckpointController instance;
    public static ContinueFromCheckpointController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ContinueFromCheckpointController)) as ContinueFromCheckpointController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public int checkpointsCount = 3;
    public PathMarker checkpointMarker;

    public Text checkpointTxt;
    public Text countdownTxt;

    /// <summary>
    /// Set while the energy panel is opened from this board; continuing or giving up clears it.
    /// </summary>
    public bool restartLeveAfterEnergyPanelClose;

    private int lastCheckpointIndex;
    private int checkpointProgress;
    /// <summary>
    /// Counts the revives spent in this run; CanShow checks it against the per-game maximum.
    /// </summary>
    private int revivesUsed;

    void Start()
    {
        GameManager.Instance.OnGameStart += HandleGameStart;
    }

    void HandleGameStart()
    {
        // A continued game keeps its checkpoint, progress and revive count; only a fresh start
        // clears them.
        if (GameManager.Instance.continueGame)
            return;

        lastCheckpointIndex = 0;
        checkpointProgress = 0;
        revivesUsed = 0;
        GameManager.Instance.continueGameFromBrick = 0;
    }

    void Update()
    {
        if (!GameManager.Instance.IsPlaying || lastCheckpointIndex >= checkpointsCount)
            return;

        Brick brick = PlayerMovingTowards.Instance.currentPlayerBrick;
        // Checkpoints land only on plain bricks that need no input and are not the finish. On any
        // other brick the check waits for a later one.
        if (brick == null || brick.waitForInput || brick.myBehaviourType != Brick.BehaviourType.normal || brick.gameOverBrick)
            return;

        float progress = GameplayProgressController.Instance.currentProgress;
        // Progress is split into checkpointsCount + 1 equal parts, so 3 checkpoints fall at 25, 50
        // and 75 percent. Progress 60 gives (int)(60 * 4 / 100) = 2.
        int reached = Mathf.Min(checkpointsCount, (int)(progress * (checkpointsCount + 1) / 100f));
        if (reached <= lastCheckpointIndex)
            return;

        lastCheckpointIndex = reached;
        checkpointProgress = (int)progress;
        // A depth of 0 means no checkpoint yet, which CanShow treats as nothing to continue from.
        GameManager.Instance.continueGameFromBrick = brick.arrayDepth;

        BELNERENInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, LevelMode, BELNERENInfocCalls.ReviveAction.arrive_checkpoint, BELNERENInfocCalls.GetReviveTimes());

        if (checkpointMarker)
        {
            checkpointMarker.Show(brick, Translator.GetString("Checkpoint"));
            checkpointMarker.HighlightCheckpoint();
        }
    }

    string LevelMode
    {
        get { return GameManager.Instance.UseHardMode ? "extreme" : "normal"; }
    }

    public bool CanShow()
    {
        return !GameManager.Instance.levelWin
            && GameManager.Instance.continueGameFromBrick > 0
            && revivesUsed < ParametersFromConfig.MAX_REVIVES_PER_ONE_GAME;
    }

    public void HandleShow()
    {
        restartLeveAfterEnergyPanelClose = false;
        checkpointTxt.text = Translator.GetValidatedString("ContinueFromCheckpoint") + " " + checkpointProgress + "%";
        ReviveManager.Instance.UpdateShopBoard();

        BELNERENInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, LevelMode, BELNERENInfocCalls.ReviveAction.display_interface, BELNERENInfocCalls.GetReviveTimes());

        // Stopping by name first means showing the board again restarts one countdown instead of
        // running two. A stop by name reaches only coroutines started by name, as this one is.
        StopCoroutine("Countdown");
        StartCoroutine("Countdown");
    }

    IEnumerator Countdown()
    {
        for (int seconds = ParametersFromConfig.GAME_CONTINUE_FROM_CHECKPOINT_BOARD_TIME_IN_SEC; seconds > 0; seconds--)
        {
            countdownTxt.text = seconds.ToString();
            // Real-time waits keep the countdown running even when game time is scaled down or
            // paused.
            yield return new WaitForSecondsRealtime(1f);
        }
        countdownTxt.text = "0";

        // The timeout leads to the game-over board only if this board is still showing.
        if (BoardManager.Instance.currentBoard == BoardManager.Board.continueFromCheckpoint)
            GiveUp();
    }

    public void ContinueButton()
    {
        if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        StopCoroutine("Countdown");

        // Order matters. With no revives the player is sent to the shop; with no energy, to the
        // energy panel with the restart flag set. Play continues only when both are available.
        if (ReviveManager.Instance.Revives <= 0)
        {
            GameManager.Instance.ShowReviveShop();
            return;
        }

        if (!EnergyManager.Instance.HasEnergy())
        {
            restartLeveAfterEnergyPanelClose = true;
            GameManager.Instance.ShowEnergyPanel(true);
            return;
        }

        HideBoardAndContinueGame();
    }

    public void HideBoardAndContinueGame()
    {
        StopCoroutine("Countdown");
        restartLeveAfterEnergyPanelClose = false;

        // If the revive cannot be spent, the player gets the game-over board instead.
        if (!ReviveManager.Instance.UseRevive())
        {
            GiveUp();
            return;
        }

        revivesUsed++;
        BELNERENInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, LevelMode, BELNERENInfocCalls.ReviveAction.continue_btn, BELNERENInfocCalls.GetReviveTimes());
        BELNERENInfocCalls.IncreaseReviveTimes();

        // The timer restarts from the checkpoint brick's depth before play resumes.
        GameTimer.Instance.startStep = GameManager.Instance.continueGameFromBrick;
        GameManager.Instance.GameContinueCurrentLevel();
    }

    public void BackButton()
    {
        if (BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BELNERENInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, LevelMode, BELNERENInfocCalls.ReviveAction.close_btn, BELNERENInfocCalls.GetReviveTimes());
        GiveUp();
    }

    void GiveUp()
    {
        StopCoroutine("Countdown");
        restartLeveAfterEnergyPanelClose = false;
        GameOverBoard.Instance.Show();
    }
}
