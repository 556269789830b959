/*
 * Tracks the player's percentage through the current level and keeps the best-run marker and the
 * saved per-level records. Progress is the depth of the player's current brick relative to the
 * patch length from GameTimer, and it is recomputed every frame while playing. On game start the
 * first path marker is placed at the saved best brick and hidden once the player reaches that
 * depth. Level unload resets progress and hides all markers. SaveProgress writes each record only
 * when it beats the stored value, then saves.
 */
using UnityEngine;

public class GameplayProgressController : MonoBehaviour
{
    private static GameplayProgressController instance;
    public static GameplayProgressController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameplayProgressController)) as GameplayProgressController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    /// <summary>
    /// Only the first element is placed at the best brick. All elements are hidden on unload and
    /// have their renderers toggled together.
    /// </summary>
    public PathMarker[] pathMarkers;

    public float currentProgress;

    /// <summary>
    /// Depth of the brick holding the visible best marker, or -1 when no marker is shown.
    /// </summary>
    private int bestMarkerDepth = -1;

    void Start()
    {
        // These two events drive marker placement at game start and the reset on unload.
        GameManager.Instance.OnGameStart += HandleGameStart;
        LevelManager.Instance.OnLevelUnload += HandleLevelUnload;
    }

    void HandleGameStart()
    {
        UpdateProgress();
        ShowBestProgressMarker();
    }

    void HandleLevelUnload()
    {
        currentProgress = 0;
        bestMarkerDepth = -1;
        for (int i = 0; i < pathMarkers.Length; i++)
        {
            pathMarkers[i].Hide();
        }
    }

    void Update()
    {
        if (!GameManager.Instance.IsPlaying)
            return;

        UpdateProgress();

        Brick playerBrick = PlayerMovingTowards.Instance.currentPlayerBrick;
        // When the player reaches the best depth, the marker animates out. Resetting the depth to
        // -1 keeps this from firing again.
        if (bestMarkerDepth >= 0 && playerBrick != null && playerBrick.arrayDepth >= bestMarkerDepth)
        {
            bestMarkerDepth = -1;
            pathMarkers[0].HideWithAnim();
        }
    }

    void UpdateProgress()
    {
        Brick playerBrick = PlayerMovingTowards.Instance.currentPlayerBrick;
        // A win or standing on a game-over brick counts as finished, so 100 takes precedence over
        // the depth formula.
        if (GameManager.Instance.levelWin || (playerBrick != null && playerBrick.gameOverBrick))
        {
            currentProgress = 100f;
            return;
        }
        // With no current brick, the last computed value is kept.
        if (playerBrick == null)
            return;

        // Depths run from 0 to length minus 1, so the last brick maps to 100. Example: a length of
        // 51 gives lastDepth 50, and depth 20 gives 20*100/50 = 40. A patch of one brick or fewer
        // yields 0 and avoids division by zero.
        int lastDepth = GameTimer.Instance.currentPatchLength - 1;
        currentProgress = lastDepth > 0 ? Mathf.Clamp(playerBrick.arrayDepth * 100f / lastDepth, 0f, 100f) : 0f;
    }

    void ShowBestProgressMarker()
    {
        bestMarkerDepth = -1;
        if (pathMarkers.Length == 0)
            return;

        int levelID = GameManager.Instance.currentLevelID;
        bool hardMode = GameManager.Instance.UseHardMode;
        int bestProgress = GameDataManager.Instance.GetLevelProgress(levelID, hardMode);
        int bestBrick = GetBestBrickIndex(levelID, hardMode);
        // No marker is shown when there is no partial record (0 means none, 100 means completed)
        // or when the best brick is not past the level's first brick.
        if (bestProgress <= 0 || bestProgress >= 100 || bestBrick <= SceneLookManager.Instance.GetFirstBrick().arrayDepth)
            return;

        Brick brick = SceneLookManager.Instance.GetBrickWithDepth(bestBrick);
        // The recorded depth may have no brick in the current scene, and then nothing is shown.
        if (brick == null)
            return;

        bestMarkerDepth = bestBrick;
        pathMarkers[0].Show(brick, bestProgress + "%");
    }

    public void HidePathMarkersRenderers()
    {
        for (int i = 0; i < pathMarkers.Length; i++)
        {
            pathMarkers[i].HideRenderers();
        }
    }

    public void ShowPathMarkersRenderers()
    {
        for (int i = 0; i < pathMarkers.Length; i++)
        {
            pathMarkers[i].ShowRenderers();
        }
    }

    public void SaveProgress()
    {
        // Refreshes currentProgress first, so the saved value reflects the player's latest brick
        // or a win.
        UpdateProgress();

        GameDataManager data = GameDataManager.Instance;
        int levelID = GameManager.Instance.currentLevelID;
        bool hardMode = GameManager.Instance.UseHardMode;

        // The percentage is truncated and stored only if it is higher than the previous best for
        // this mode.
        int progress = (int)currentProgress;
        if (progress > data.GetLevelProgress(levelID, hardMode))
            data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.progressExtreme : GameDataManager.PrefsType.progress, levelID, progress);

        int crowns = PerfectTimeManager.Instance.CrownsCount;
        if (crowns > data.GetLevelCrowns(levelID, hardMode))
            data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.crownsExtreme : GameDataManager.PrefsType.crowns, levelID, crowns);

        int combo = PerfectTimeManager.Instance.currentMaxCombo;
        if (combo > data.GetLevelMaxCombo(levelID, hardMode))
            data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.maxComboExtreme : GameDataManager.PrefsType.maxCombo, levelID, combo);

        // The level's configured maxCombo is used when it is above 0; otherwise the expected tap
        // count from GameTimer is the target. A perfect combo needs a win and a combo at least
        // equal to that target.
        int levelMaxCombo = LevelManager.Instance.currentLevelInfo.maxCombo > 0 ? LevelManager.Instance.currentLevelInfo.maxCombo : GameTimer.Instance.currentExpectedInputTapCount;
        if (GameManager.Instance.levelWin && levelMaxCombo > 0 && combo >= levelMaxCombo)
        {
            data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.isPerfectComboExtreme : GameDataManager.PrefsType.isPerfectCombo, levelID, 1);
            SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(SceneDiamondsRewardManager.LevelDiamondRewardType.perfectCombo, PerfectTimeManager.Instance.GetActiveCrownPosition(), hardMode);
        }

        Brick playerBrick = PlayerMovingTowards.Instance.currentPlayerBrick;
        // The best brick uses a string key suffix instead of a mode-specific prefs type, so the
        // hard-mode record lives under the level ID plus "Extreme".
        if (playerBrick != null && playerBrick.arrayDepth > GetBestBrickIndex(levelID, hardMode))
            data.SetIntPerLevelPrefs(GameDataManager.PrefsType.bestBrickIndex, GetBestBrickPrefsSuffix(levelID, hardMode), playerBrick.arrayDepth);

        // Only a normal-mode win updates the unlocked levels.
        if (GameManager.Instance.levelWin && !hardMode)
            data.UpdateUnlockedLevels();

        data.Save();
    }

    int GetBestBrickIndex(int levelID, bool hardMode)
    {
        return GameDataManager.Instance.GetIntPerLevelPrefs(GameDataManager.PrefsType.bestBrickIndex, GetBestBrickPrefsSuffix(levelID, hardMode));
    }

    string GetBestBrickPrefsSuffix(int levelID, bool hardMode)
    {
        // Example: level 3 yields "3" in normal mode and "3Extreme" in hard mode.
        return hardMode ? levelID + "Extreme" : levelID.ToString();
    }
}
