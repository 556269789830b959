/*
 * Owns the list of level definitions and loads each level scene additively on top of the main
 * scene. LoadLevel unloads any loaded level first. A coroutine then waits for that unload to
 * finish, loads the scene, passes it to SceneLookManager and raises OnLevelLoadIsDone.
 * StartLevelGameplay raises OnLevelStarts at most once per load. The loading and unloading flags,
 * exposed as IsBusy, keep overlapping requests out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public enum LevelID { Prelude = 0, Castle = 1, Desert = 2 }

    [Serializable]
    public class LevelInfo
    {
        public LevelID levelID;
        public string levelName;
        public float BPM = 120f;
        public string inputFileName;
        public string streamingMP3FileName;
        public int showBricksAheadCounter = 10;
        public int maxCombo;
        public LevelInfoData LevelInfoDataRef;

        /// <summary>
        /// Falls back to the raw level name when the translation is null or empty.
        /// </summary>
        public string levelNameTranslated
        {
            get
            {
                string translated = Translator.GetString(levelName);
                return string.IsNullOrEmpty(translated) ? levelName : translated;
            }
        }
    }

    public static string mainSceneName = "Main";

    private static LevelManager instance;
    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public static bool IsBusy
    {
        // Returns false with no manager in the scene, so callers can query it freely.
        get { return Instance != null && (Instance.loading || Instance.unloading); }
    }

    public List<LevelInfo> levelsInfoList = new List<LevelInfo>();

    public Action<int> OnLevelLoadStarts;
    public Action<int> OnLevelLoadIsDone;
    public Action<int> OnLevelStarts;
    public Action OnLevelUnload;

    public bool isLevelLoaded;

    private LevelInfo current;
    private bool loading;
    private bool unloading;
    private bool waitingForStart;
    private string loadedSceneName;

    public LevelInfo currentLevelInfo
    {
        get
        {
            // Defaults lazily to the first listed level, so callers get a value before any level
            // is chosen. It stays null when the list is empty.
            if (current == null && levelsInfoList.Count > 0)
                current = levelsInfoList[0];
            return current;
        }
        set { current = value; }
    }

    public int LevelsCount
    {
        get { return levelsInfoList.Count; }
    }

    public int GetLevelInfoLength
    {
        get { return levelsInfoList.Count; }
    }

    public void StartLevelButtonPressed(int levelID)
    {
        if (IsBusy)
            return;

        int index = GetLevelIndexWithLevelID(levelID);
        if (index < 0)
            return;

        currentLevelInfo = levelsInfoList[index];

        // Marks the start as coming from the menu before the loading board is shown.
        ExponeaManager.Instance.startLevelParameters.startCause = ExponeaManager.StartLevelParameters.StartCause.menu;
        BoardManager.Instance.SwitchBoard(BoardManager.Board.loading);
        LoadLevel(levelID);
    }

    public void LoadLevel(int levelID)
    {
        // A second request during loading is ignored. An unload in progress does not block the
        // request, because the coroutine waits for it.
        if (loading)
            return;

        int index = GetLevelIndexWithLevelID(levelID);
        if (index < 0)
        {
            Debug.LogError("[LevelManager] no level with ID " + levelID);
            return;
        }

        // The old level's unload starts before the new load is queued.
        if (isLevelLoaded)
            UnloadLoadedLevel();

        currentLevelInfo = levelsInfoList[index];
        loading = true;
        StartCoroutine(LoadLevelCoroutine(currentLevelInfo));
    }

    public void ReloadLevel()
    {
        LoadLevel((int)currentLevelInfo.levelID);
    }

    IEnumerator LoadLevelCoroutine(LevelInfo info)
    {
        // Waits for a previous unload so that a reload of the same level does not overlap its old
        // copy.
        while (unloading)
            yield return null;

        int levelID = (int)info.levelID;
        if (OnLevelLoadStarts != null)
            OnLevelLoadStarts(levelID);

        // levelName doubles as the scene name. If Unity returns no operation, loading ends without
        // raising the done event.
        AsyncOperation operation = SceneManager.LoadSceneAsync(info.levelName, LoadSceneMode.Additive);
        if (operation == null)
        {
            loading = false;
            yield break;
        }
        while (!operation.isDone)
            yield return null;

        loadedSceneName = info.levelName;
        SceneLookManager.Instance.InitLevel(SceneManager.GetSceneByName(loadedSceneName));

        isLevelLoaded = true;
        // These flags are set only after SceneLookManager is initialised, so listeners of the done
        // event see a ready level.
        waitingForStart = true;
        loading = false;

        if (OnLevelLoadIsDone != null)
            OnLevelLoadIsDone(levelID);
    }

    public void StartLevelGameplay()
    {
        // Runs once per load: the flag is cleared here, by CancelLevelStart or on unload.
        if (!isLevelLoaded || !waitingForStart)
            return;

        waitingForStart = false;

        if (OnLevelStarts != null)
            OnLevelStarts((int)currentLevelInfo.levelID);
    }

    public void CancelLevelStart()
    {
        waitingForStart = false;
    }

    public void UnloadLoadedLevel()
    {
        // Clears the pending start even when nothing is loaded.
        waitingForStart = false;
        if (!isLevelLoaded)
            return;

        isLevelLoaded = false;
        unloading = true;
        // Pause, player transform and unload listeners are all handled before the scene contents
        // are cleared, while the level still exists.
        GameManager.Instance.ClearPauseFlag();

        if (PlayerMovingTowards.Instance != null)
            PlayerMovingTowards.Instance.ResetTrans();

        if (OnLevelUnload != null)
            OnLevelUnload();

        SceneLookManager.Instance.ClearLevel();
        StartCoroutine(UnloadLevelCoroutine(SceneManager.UnloadSceneAsync(loadedSceneName)));
        // The unload coroutine holds the operation, so the scene name can be dropped right away.
        loadedSceneName = null;
    }

    IEnumerator UnloadLevelCoroutine(AsyncOperation operation)
    {
        // A null operation ends the coroutine at once, so unloading is cleared in that case too.
        while (operation != null && !operation.isDone)
            yield return null;
        unloading = false;
    }

    public int GetIndexOfLevelInfo(LevelInfo info)
    {
        if (info == null)
            return -1;
        return GetLevelIndexWithLevelID((int)info.levelID);
    }

    public LevelInfo GetLevelInfoWithIndex(int index)
    {
        if (index < 0 || index >= levelsInfoList.Count)
            return null;
        return levelsInfoList[index];
    }

    public LevelInfo GetLevelInfoWithID(int levelID)
    {
        int index = GetLevelIndexWithLevelID(levelID);
        // An unknown ID gives a placeholder with an empty name instead of null, so GetLevelName
        // still returns a string.
        if (index < 0)
            return new LevelInfo { levelID = (LevelID)levelID, levelName = string.Empty };
        return levelsInfoList[index];
    }

    public int GetLevelIndexWithLevelID(int levelID)
    {
        return levelsInfoList.FindIndex(x => (int)x.levelID == levelID);
    }

    public int GetLevelIDWithName(string levelName)
    {
        // Matches either the scene name or the enum name. For example, "Castle" returns 1 if that
        // level is in the list.
        LevelInfo info = levelsInfoList.Find(x => x.levelName == levelName || x.levelID.ToString() == levelName);
        return info == null ? -1 : (int)info.levelID;
    }

    public string GetLevelName(int levelID)
    {
        return GetLevelInfoWithID(levelID).levelName;
    }
}
