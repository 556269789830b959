/*
 * Shows the end-of-level board for a win or a loss and fills it with the result. Show may play an
 * end-game ad, switches boards with a delay when coming straight from gameplay, and queues the
 * rate prompt after wins. RefreshBoard writes progress, best, combo, crowns and the next-level
 * button from the game's managers. The buttons act only while the game-over board is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverBoard : MonoBehaviour
{
    private static GameOverBoard instance;
    public static GameOverBoard Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameOverBoard)) as GameOverBoard;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public Text resultTxt;
    public Text levelNameTxt;
    public Text progressTxt;
    public Text bestProgressTxt;
    public Text comboTxt;
    public MenuCrownHolder[] crowns;
    public GameObject nextLevelButton;

    public float showDelay = 1f;

    public void Show()
    {
        if (EnergyManager.Instance.CanShowEngGameAd(EnergyManager.Instance.CurrentEnergy))
            PluginsBinding.Instance.ShowGameEndAd();

        // Coming from gameplay, the board appears after showDelay seconds; from any other board it
        // switches at once.
        if (BoardManager.Instance.currentBoard == BoardManager.Board.gameplay)
            BoardManager.Instance.SwitchBoard(BoardManager.Board.gameOver, showDelay);
        else
            BoardManager.Instance.SwitchBoard(BoardManager.Board.gameOver);

        if (GameManager.Instance.levelWin && GameManager.Instance.rateMeController)
            GameManager.Instance.rateMeController.ShowIfNeeded(showDelay + 1.5f);
    }

    public void RefreshBoard()
    {
        GameManager gm = GameManager.Instance;
        int levelID = (int)LevelManager.Instance.currentLevelInfo.levelID;
        bool hardMode = gm.UseHardMode;
        // A win always reads 100%. A loss shows current progress truncated, so 73.9 reads 73.
        int progress = gm.levelWin ? 100 : (int)GameplayProgressController.Instance.currentProgress;
        int best = GameDataManager.Instance.GetLevelProgress(levelID, hardMode);

        resultTxt.text = Translator.GetValidatedString(gm.levelWin ? "LevelComplete" : "GameOver");
        levelNameTxt.text = LevelManager.Instance.currentLevelInfo.levelNameTranslated;
        progressTxt.text = progress + "%";
        bestProgressTxt.text = Translator.GetValidatedString("Best") + " " + best + "%";

        int maxCombo = PerfectTimeManager.Instance.currentMaxCombo;
        // A combo of zero leaves the line empty.
        comboTxt.text = maxCombo > 0 ? Translator.GetValidatedString("Combo") + " x " + maxCombo : string.Empty;

        int crownsCount = PerfectTimeManager.Instance.CrownsCount;
        // Lights the first crownsCount crowns; with 2 of 3, indices 0 and 1 light up.
        for (int i = 0; i < crowns.Length; i++)
        {
            crowns[i].SetEnabled(i < crownsCount);
        }

        int index = LevelManager.Instance.GetIndexOfLevelInfo(LevelManager.Instance.currentLevelInfo);
        // The next-level button needs a win, a following entry in the level list, and that level
        // unlocked. The && skips the lookup of index + 1 when no such entry exists.
        bool hasNext = index < LevelManager.Instance.levelsInfoList.Count - 1;
        nextLevelButton.SetActive(gm.levelWin && hasNext && GameDataManager.Instance.IsLevelUnlocked((int)LevelManager.Instance.GetLevelInfoWithIndex(index + 1).levelID));

        MissionsManager.Instance.missionBoardController.UpdateBoard();
    }

    public void HandleHide()
    {
    }

    public void RestartButton()
    {
        // Clicks that arrive while another board is current are ignored.
        if (BoardManager.Instance.currentBoard != BoardManager.Board.gameOver)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        GameManager.Instance.GameRestartCurrentLevel();
    }

    public void NextLevelButton()
    {
        if (BoardManager.Instance.currentBoard != BoardManager.Board.gameOver)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        GameManager.Instance.GamePlayNextLevel();
    }

    public void MenuButton()
    {
        if (BoardManager.Instance.currentBoard != BoardManager.Board.gameOver)
            return;

        GameManager.Instance.ShowLevelsBoard();
    }
}
