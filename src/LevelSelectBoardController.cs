/*
 * Runs the level-select menu, where one level object is shown at a time and the player steps
 * through them. On the first Show, each MenuLevelObject is paired with the level at the same list
 * index, surplus objects are dropped, and the saved menu index is restored. Every Show refreshes
 * all objects and selects a level, optionally advancing one after a finished run. The controller
 * also handles play, temporary unlock through a rewarded video, timed notifications and menu
 * music.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectBoardController : MonoBehaviour
{
    private static LevelSelectBoardController instance;
    public static LevelSelectBoardController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LevelSelectBoardController)) as LevelSelectBoardController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public MenuLevelObject[] levelObjects;

    public ScaleAnim previewBallAnim;
    public ScaleAnim previewShadowAnim;

    public AudioSource menuMusic;

    public GuiRectAnim notificationAnim;
    public Text notificationTxt;
    public float notificationTime = 3f;

    public GameObject nextLevelButton;
    public GameObject previousLevelButton;

    /// <summary>
    /// Index into both levelObjects and levelsInfoList, which line up after Initialize. It is saved
    /// on every selection.
    /// </summary>
    public int currentLevelIndexOnList;
    public bool automaticShowNextLevel;
    /// <summary>
    /// When set, the next Show clears the temporary unlock of the level just played.
    /// </summary>
    public bool needToClearCurrentLevelTemporaryUnlocked;

    private bool initialized;
    private bool isShown;

    public bool CurrentLevelHardMode
    {
        get
        {
            if (currentLevelIndexOnList < 0 || currentLevelIndexOnList >= levelObjects.Length)
                return false;
            // Hard mode is read from the selected object's switch. An index out of range counts as
            // normal mode.
            return levelObjects[currentLevelIndexOnList].darkModeSwitch.state == DarkModeSwitch.State.dark;
        }
    }

    void Initialize()
    {
        initialized = true;

        // Levels beyond either array are dropped. Surplus objects are hidden and then cut off by
        // the resize, so both arrays share indices.
        int count = Mathf.Min(levelObjects.Length, LevelManager.Instance.levelsInfoList.Count);
        int lastUnlocked = 0;
        for (int i = 0; i < levelObjects.Length; i++)
        {
            if (i >= count)
            {
                levelObjects[i].gameObject.SetActive(false);
                continue;
            }
            levelObjects[i].Initialize(i);
            // Keeps the highest unlocked index as the default when no menu index was saved.
            if (GameDataManager.Instance.IsLevelUnlocked(GetLevelID(i)))
                lastUnlocked = i;
        }
        System.Array.Resize(ref levelObjects, count);

        // Example: a saved 7 with 3 levels clamps to 2. With no levels, the max with 0 keeps the
        // range valid.
        currentLevelIndexOnList = Mathf.Clamp(GameDataManager.GetInt(GameDataManager.PrefsType.levelIndexInMainMenu, lastUnlocked), 0, Mathf.Max(0, count - 1));
    }

    int GetLevelID(int index)
    {
        return (int)LevelManager.Instance.GetLevelInfoWithIndex(index).levelID;
    }

    public void Show()
    {
        if (!initialized)
            Initialize();

        isShown = true;

        if (needToClearCurrentLevelTemporaryUnlocked)
        {
            needToClearCurrentLevelTemporaryUnlocked = false;
            int playedLevelID = GameManager.Instance.currentLevelID;
            // Uses the level object when one exists so that its view updates too; otherwise the
            // data flag is cleared directly.
            if (GameDataManager.Instance.IsLevelUnlockedTemporary(playedLevelID))
            {
                int index = LevelManager.Instance.GetLevelIndexWithLevelID(playedLevelID);
                if (index >= 0 && index < levelObjects.Length)
                    levelObjects[index].ClearTemporaryUnlockedLevel();
                else
                    GameDataManager.Instance.ClearTemporaryUnlocked(playedLevelID);
            }
        }

        for (int i = 0; i < levelObjects.Length; i++)
        {
            levelObjects[i].Refresh();
            levelObjects[i].UpdateLevelName();
        }

        // After a finished run the next level is selected and buttons are unblocked. SelectLevel
        // clamps the index, so on the last level that level stays selected.
        int toSelect = currentLevelIndexOnList;
        if (automaticShowNextLevel)
        {
            automaticShowNextLevel = false;
            GameManager.blockButtons = false;
            toSelect++;
        }
        SelectLevel(toSelect, false);

        EnableMusic();
    }

    public void Hide()
    {
        isShown = false;
        CancelInvoke("HideNotification");
        if (notificationAnim)
            notificationAnim.Hide();
        if (currentLevelIndexOnList >= 0 && currentLevelIndexOnList < levelObjects.Length)
            levelObjects[currentLevelIndexOnList].Hide();
        if (menuMusic)
            menuMusic.Stop();
    }

    void SelectLevel(int index, bool anim)
    {
        if (levelObjects.Length == 0)
            return;

        index = Mathf.Clamp(index, 0, levelObjects.Length - 1);

        currentLevelIndexOnList = index;
        // Persisted so the menu reopens on this level.
        GameDataManager.SetInt(GameDataManager.PrefsType.levelIndexInMainMenu, index);

        for (int i = 0; i < levelObjects.Length; i++)
        {
            if (i != index)
            {
                // All other objects are reset and deactivated, so only the selected one is
                // visible.
                levelObjects[i].HideInstant();
                levelObjects[i].gameObject.SetActive(false);
            }
        }

        MenuLevelObject current = levelObjects[index];
        current.gameObject.SetActive(true);
        current.UpdateForSize(1f);
        current.UpdateLevelObject();
        if (anim)
        {
            current.Show();
        }
        else
        {
            // Reset and then shown instantly, so it appears without animation whatever its earlier
            // state.
            current.HideInstant();
            current.ShowInstant();
        }

        // The arrow buttons hide at each end of the list.
        if (nextLevelButton)
            nextLevelButton.SetActive(index < levelObjects.Length - 1);
        if (previousLevelButton)
            previousLevelButton.SetActive(index > 0);
    }

    public void NextLevelButton()
    {
        ChangeLevel(1);
    }

    public void PreviousLevelButton()
    {
        ChangeLevel(-1);
    }

    void ChangeLevel(int direction)
    {
        int index = currentLevelIndexOnList + direction;
        // Ignored while the menu is hidden, while buttons are blocked, or at the ends of the list.
        if (!isShown || GameManager.blockButtons || index < 0 || index >= levelObjects.Length)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        SelectLevel(index, true);
    }

    public void PlayButton()
    {
        if (!isShown || currentLevelIndexOnList < 0 || currentLevelIndexOnList >= levelObjects.Length)
            return;
        // A locked level does not start.
        if (!GameDataManager.Instance.IsLevelUnlocked(GetLevelID(currentLevelIndexOnList)))
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        levelObjects[currentLevelIndexOnList].OnButtonStartPressed();
    }

    public bool CanShowUnlockForVideoButton()
    {
        return ParametersFromConfig.SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO
            && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.temporaryUnlockLevel);
    }

    public void UnlockForVideoButton()
    {
        // Does nothing unless the config allows it and a video is ready. It then logs the unlock
        // click and requests the rewarded video.
        if (!CanShowUnlockForVideoButton())
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        int levelID = GetLevelID(currentLevelIndexOnList);
        BELNERENInfocCalls.LevelUnlock(levelID, LevelManager.Instance.GetLevelName(levelID), "normal", MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.LevelUnlockAction.unlock_temporary_click, BELNERENInfocCalls.LevelUnlockScene.next_classical_mode);
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.temporaryUnlockLevel);
    }

    public void TemporaryUnlockCurrentLevel()
    {
        if (currentLevelIndexOnList < 0 || currentLevelIndexOnList >= levelObjects.Length)
            return;

        levelObjects[currentLevelIndexOnList].TemporaryUnlockLevel();
        levelObjects[currentLevelIndexOnList].UpdateLevelObject();
    }

    public string GetTemporaryUnlockLevelName()
    {
        if (currentLevelIndexOnList < 0 || currentLevelIndexOnList >= LevelManager.Instance.levelsInfoList.Count)
            return string.Empty;
        return LevelManager.Instance.GetLevelInfoWithIndex(currentLevelIndexOnList).levelName;
    }

    public void BackToDefaultBoard()
    {
        // Acts only from the energy board. It either resumes through the checkpoint board or
        // returns to the previous board.
        if (BoardManager.Instance.currentBoard != BoardManager.Board.energy)
            return;

        if (ContinueFromCheckpointController.Instance && ContinueFromCheckpointController.Instance.restartLeveAfterEnergyPanelClose)
        {
            BoardManager.Instance.SwitchBoard(BoardManager.Board.continueFromCheckpoint);
            ContinueFromCheckpointController.Instance.HideBoardAndContinueGame();
        }
        else
        {
            BoardManager.Instance.BackBoard();
        }
    }

    public void ShowComboNotification()
    {
        ShowNotification("ComboInfo");
    }

    public void ShowCrownsNotification()
    {
        ShowNotification("CrownsInfo");
    }

    void ShowNotification(string key)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        notificationTxt.text = Translator.GetValidatedString(key);
        notificationAnim.Show();
        // Restarting the timer keeps a repeated tap's notification visible for the full
        // notificationTime.
        CancelInvoke("HideNotification");
        Invoke("HideNotification", notificationTime);
    }

    void HideNotification()
    {
        notificationAnim.Hide();
    }

    public void EnableMusic()
    {
        // Starts only while the menu is shown and music is on, and does not restart a track that
        // is already playing.
        if (isShown && menuMusic && SoundManager.Instance.music_on && !menuMusic.isPlaying)
            menuMusic.Play();
    }

    public void DisableMusic()
    {
        if (menuMusic)
            menuMusic.Stop();
    }
}
