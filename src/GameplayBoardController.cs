/*
 * Drives the in-game board's level name, percentage text and start button. Show records whether a
 * loaded level is waiting to be started. While shown, Update re-runs UpdateView each frame, which
 * reads the percentage from GameplayProgressController. StartButton hands off to GameManager once
 * a continue or available energy allows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayBoardController : MonoBehaviour
{
    private static GameplayBoardController instance;
    public static GameplayBoardController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameplayBoardController)) as GameplayBoardController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public Text levelNameTxt;
    public Text progressTxt;
    public GameObject startButton;

    private bool shown;
    private bool waitingForStart;
    private int shownProgress = -1;

    public void Show()
    {
        // Waiting is true only if a level is loaded and the game is neither playing nor paused.
        // Once UpdateView clears it, it stays false until the next Show.
        waitingForStart = LevelManager.Instance.isLevelLoaded && !GameManager.Instance.IsPlaying && !GameManager.Instance.paused;
        levelNameTxt.text = LevelManager.Instance.currentLevelInfo.levelNameTranslated;
        // Resetting to -1 makes the first UpdateView write the text even when the percentage has
        // not changed.
        shownProgress = -1;
        shown = true;
        UpdateView();
    }

    public void Hide()
    {
        shown = false;
    }

    void Update()
    {
        if (shown)
            UpdateView();
    }

    void UpdateView()
    {
        // Leaves the waiting state once play begins or the level is unloaded, which also hides the
        // start button.
        if (waitingForStart && (GameManager.Instance.IsPlaying || !LevelManager.Instance.isLevelLoaded))
            waitingForStart = false;
        if (startButton)
            startButton.SetActive(waitingForStart);

        // Shows 0% while waiting. Otherwise the float is truncated, so 99.9 displays as 99%.
        int progress = waitingForStart ? 0 : (int)GameplayProgressController.Instance.currentProgress;
        // The text is rewritten only when the integer percentage changes.
        if (progress != shownProgress)
        {
            shownProgress = progress;
            progressTxt.text = progress + "%";
        }
    }

    public void StartButton()
    {
        if (!waitingForStart || LevelManager.IsBusy)
            return;

        // A continued game skips the energy check. Otherwise, having no energy opens the energy
        // panel instead of starting the level.
        if (!GameManager.Instance.continueGame && !EnergyManager.Instance.HasEnergy())
        {
            GameManager.Instance.ShowEnergyPanel(true);
            return;
        }

        GameManager.Instance.StartLevelGameplay();
    }
}
