/*
 * Presents the missions screen and its game-over copy: mission rows, player level bar, experience,
 * diamonds and a countdown to new missions. Diamonds and the next change time are cached from
 * prefs and reset when all prefs change. Update animates the level bar and ticks the countdown
 * once a second. When the countdown reaches zero outside play, uncollected rewards are granted and
 * new missions are generated. Collect, skip and chest actions log their events and play effects,
 * then go through MissionsManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class MissionsBoardController : MonoBehaviour
{
    public MissionFrame[] missionFrames;
    public MissionFrame[] gameOverMissionFrames;

    public Image levelProgressBar;
    public Text[] playerLevelTexts;
    public Text expText;
    public Text[] diamondsTexts;
    public Text[] timeToNewMissionsTexts;
    public GameObject[] missionsIcons;
    public Text[] missionsIconsTexts;
    public GameObject openChestButtonObject;
    public Transform openChestParticlesTransform;

    public GameObject gameplayNotification;
    public Text gameplayNotificationText;
    public float gameplayNotificationTime = 3f;

    /// <summary>
    /// Scales successive mission-change intervals: a quarter, then a half, then the full length for
    /// every later change.
    /// </summary>
    public float[] missionChangeIntervalFactors = { 0.25f, 0.5f, 1f };
    public float levelUpProgressSpeed = 1f;

    [HideInInspector]
    public float targetLevelUpProgress;
    [HideInInspector]
    public bool lerpLevelUpProgress;

    private int levelUpsToAnimate;
    /// <summary>
    /// -1 means not yet read; the getter then loads the value from prefs.
    /// </summary>
    private int nextMissionsChangeTime = -1;
    private float nextTimerUpdateTime;
    /// <summary>
    /// Uses the same lazy -1 convention as the change time.
    /// </summary>
    private ObscuredInt diamonds = -1;

    private const string missionSkipsUsedKey = "missionSkipsUsed";

    public int Diamonds
    {
        get
        {
            if (diamonds == -1)
            {
                diamonds = GameDataManager.GetInt(GameDataManager.PrefsType.diamonds, 0);
            }
            return diamonds;
        }
        set
        {
            // Clamped at zero, then saved, reported and redrawn. For example, setting 5 minus 8
            // stores 0.
            diamonds = Mathf.Max(0, value);
            GameDataManager.SetInt(GameDataManager.PrefsType.diamonds, diamonds);
            ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.gems_balance, diamonds);
            UpdateDiamondsTexts();
        }
    }

    private int NextMissionsChangeTime
    {
        get
        {
            if (nextMissionsChangeTime == -1)
            {
                nextMissionsChangeTime = GameDataManager.GetInt(GameDataManager.PrefsType.nextMissionsChangeTime, 0);
            }
            return nextMissionsChangeTime;
        }
    }

    public static string GetMissionDescription(MissionsManager.ActiveMission mission)
    {
        string description = mission.GetTranslatedDescription();
        return string.IsNullOrEmpty(description) ? mission.GetDescription() : description;
    }

    void Awake()
    {
        // Both events drop the cached values, so the next read comes from the new prefs.
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
        gameplayNotification.SetActive(false);
    }

    void Start()
    {
        UpdateDiamondsTexts();
        levelProgressBar.fillAmount = MissionsManager.Instance.PlayerLevelUpProgres;
    }

    private void AllPlayerPrefsChanged()
    {
        diamonds = -1;
        nextMissionsChangeTime = -1;
        UpdateDiamondsTexts();
    }

    void Update()
    {
        if (lerpLevelUpProgress)
        {
            // With level-ups pending, the bar fills to 1 and resets to 0 once per level, then
            // eases to the final fraction. Example: two level-ups ending at 0.3 give two full
            // fills and then 0.3.
            float target = levelUpsToAnimate > 0 ? 1f : targetLevelUpProgress;
            levelProgressBar.fillAmount = Mathf.MoveTowards(levelProgressBar.fillAmount, target, levelUpProgressSpeed * Time.unscaledDeltaTime);
            if (levelProgressBar.fillAmount == target)
            {
                if (levelUpsToAnimate > 0)
                {
                    levelUpsToAnimate--;
                    levelProgressBar.fillAmount = 0f;
                }
                else
                {
                    lerpLevelUpProgress = false;
                }
            }
        }
        else
        {
            // Pending level-ups are discarded while the animation is inactive.
            levelUpsToAnimate = 0;
        }

        // The timer text refreshes about once per real second.
        if (Time.unscaledTime >= nextTimerUpdateTime)
        {
            nextTimerUpdateTime = Time.unscaledTime + 1f;
            UpdateTimer();
        }
    }

    void UpdateTimer()
    {
        MissionsManager mm = MissionsManager.Instance;
        string timeString = string.Empty;
        if (mm.currentActiveMissions != null && !mm.AllMissionsAreDone)
        {
            int secondsLeft = NextMissionsChangeTime - GameTimer.Instance.GetNowSeconds();
            // An expiry during play waits until play ends, and the timer text stays blank
            // meanwhile.
            if (secondsLeft <= 0)
            {
                if (!GameManager.Instance.IsPlaying)
                {
                    ChangeMissions();
                    // Returns before drawing the timer text; the next tick draws it.
                    return;
                }
            }
            else
            {
                timeString = GetTimeString(secondsLeft);
            }
        }
        for (int i = 0; i < timeToNewMissionsTexts.Length; i++)
        {
            timeToNewMissionsTexts[i].text = timeString;
        }
    }

    void ChangeMissions()
    {
        // Unclaimed rewards are paid out before the missions are replaced.
        MissionsManager.Instance.AddUncollectedMissionsReward();
        MissionsManager.Instance.GenerateNewMissions();
    }

    static string GetTimeString(int sec)
    {
        // Example: 3725 seconds gives 1 h, 2 m and 5 s, shown as 01:02:05. Hours do not wrap, so
        // 100000 seconds shows 27:46:40.
        int h = sec / 3600;
        int m = (sec / 60) % 60;
        int s = sec % 60;
        return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
    }

    public void UpdateBoard(bool onShow = false)
    {
        MissionsManager mm = MissionsManager.Instance;
        if (mm.currentActiveMissions == null)
        {
            return;
        }
        // Both frame sets share mission indices. Null missions, and indices beyond a frame set,
        // are skipped.
        for (int i = 0; i < mm.currentActiveMissions.Length; i++)
        {
            if (mm.currentActiveMissions[i] == null)
            {
                continue;
            }
            if (i < missionFrames.Length)
            {
                missionFrames[i].UpdateView(mm.currentActiveMissions[i]);
            }
            if (i < gameOverMissionFrames.Length)
            {
                gameOverMissionFrames[i].UpdateView(mm.currentActiveMissions[i]);
            }
        }

        bool chestAvailable = mm.AllMissionsAreDone && mm.WaitingForOpenChest;
        openChestButtonObject.SetActive(chestAvailable);
        UpdateLevelTexts();
        UpdateDiamondsTexts();
        UpdateTimer();

        // The events for opening the screen are sent only when onShow is set.
        if (onShow)
        {
            if (chestAvailable)
            {
                EventManager.TrackGAEvent(EventManager.GAEventType.ScrMissionScreen_OpenChestAvailable);
            }
            BELNERENInfocCalls.MissionsSystem((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, mm.PlayerLevel,
                BELNERENInfocCalls.missionsSystemScene, (BELNERENInfocCalls.MissionsSystemComplete)mm.DoneMissionsCount, BELNERENInfocCalls.MissionsSystemAction.display_interface);
        }
    }

    public void UpdateMissionsIcons()
    {
        MissionsManager mm = MissionsManager.Instance;
        if (mm.currentActiveMissions != null)
        {
            int uncollected = mm.UncollectedMissionsCount;
            bool chestAvailable = mm.AllMissionsAreDone && mm.WaitingForOpenChest;
            for (int i = 0; i < missionsIcons.Length; i++)
            {
                // The badge shows the number of uncollected missions, or "!" when only the chest
                // is waiting.
                missionsIcons[i].SetActive(uncollected > 0 || chestAvailable);
            }
            for (int i = 0; i < missionsIconsTexts.Length; i++)
            {
                missionsIconsTexts[i].text = uncollected > 0 ? uncollected.ToString() : "!";
            }
        }

        // Each pass raises the level, counts one bar fill for the animation and fires the level-up
        // events.
        while (mm.ExpToNextLevelUp <= 0)
        {
            mm.PlayerLevel++;
            levelUpsToAnimate++;
            EventManager.LogProgressionLevelUpEvent();
            mm.InvokeLevelUpEvent();
        }
        targetLevelUpProgress = mm.PlayerLevelUpProgres;
        lerpLevelUpProgress = true;
        UpdateLevelTexts();
    }

    void UpdateLevelTexts()
    {
        MissionsManager mm = MissionsManager.Instance;
        for (int i = 0; i < playerLevelTexts.Length; i++)
        {
            playerLevelTexts[i].text = mm.PlayerLevel.ToString();
        }
        // Shows experience since the last level-up over the required amount, truncated to an
        // integer.
        expText.text = mm.ExpSinceLastLevelUp + "/" + (int)mm.expForLevelUp;
    }

    void UpdateDiamondsTexts()
    {
        for (int i = 0; i < diamondsTexts.Length; i++)
        {
            diamondsTexts[i].text = Diamonds.ToString();
        }
    }

    public void ShowGameplayNotification(MissionsManager.ActiveMission mission)
    {
        gameplayNotificationText.text = GetMissionDescription(mission);
        gameplayNotification.SetActive(true);
        SoundManager.Instance.Play(SoundManager.Sound.notification);
        // Restarting the coroutine keeps the latest notification up for the full time. Starting it
        // by name lets StopCoroutine find it.
        StopCoroutine("HideGameplayNotification");
        StartCoroutine("HideGameplayNotification");
    }

    IEnumerator HideGameplayNotification()
    {
        yield return new WaitForSecondsRealtime(gameplayNotificationTime);
        gameplayNotification.SetActive(false);
    }

    public void IncrementMissionChangeIntervalIndex()
    {
        int index = GameDataManager.GetInt(GameDataManager.PrefsType.missionChangeIntervalBrickIndex, 0);
        // The index picks a factor, capped at the last one. The interval is config minutes times
        // 60 times the factor, and at least 1 second. Example: 60 minutes at index 0 gives 900 s.
        // The index then advances and the skip count resets.
        float factor = missionChangeIntervalFactors[Mathf.Min(index, missionChangeIntervalFactors.Length - 1)];
        nextMissionsChangeTime = GameTimer.Instance.GetNowSeconds() + Mathf.Max(1, (int)(ParametersFromConfig.GAME_NEW_MISSIONS_INTERVAL_IN_MIN * 60 * factor));
        GameDataManager.SetInt(GameDataManager.PrefsType.missionChangeIntervalBrickIndex, index + 1);
        GameDataManager.PlayerPrefsSetInt(missionSkipsUsedKey, 0);
    }

    public void SaveTimePrefs()
    {
        // Writes the in-memory time, including a value set by IncrementMissionChangeIntervalIndex.
        GameDataManager.SetInt(GameDataManager.PrefsType.nextMissionsChangeTime, NextMissionsChangeTime);
    }

    public bool CanSkipMission()
    {
        // Skips are limited by a counter that resets when the interval advances, and they also
        // need a ready video.
        return GameDataManager.PlayerPrefsGetInt(missionSkipsUsedKey, 0) < ParametersFromConfig.AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER
            && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.unlockMission);
    }

    public void UnlockMissionByVideoAd()
    {
        // Counts one used skip toward that limit.
        GameDataManager.PlayerPrefsSetInt(missionSkipsUsedKey, GameDataManager.PlayerPrefsGetInt(missionSkipsUsedKey, 0) + 1);
    }

    public void CollectMission(int missionIndex)
    {
        MissionsManager mm = MissionsManager.Instance;
        MissionsManager.ActiveMission mission = mm.currentActiveMissions[missionIndex];
        // Only finished missions that are not collected or skipped pay out; otherwise nothing
        // happens.
        if (!mission.isDone || mission.isCollected || mission.isSkipped)
        {
            return;
        }
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);

        // The active board decides the event type and which frame set anchors the diamond effect.
        bool endScreen = BoardManager.Instance.currentBoard == BoardManager.Board.gameOver;
        EventManager.TrackGAEvent(endScreen ? EventManager.GAEventType.ScrEndGame_CollectMission : EventManager.GAEventType.ScrMissionScreen_CollectMission);
        EventManager.TrackGAEvent(endScreen ? EventManager.GAEventType.MissionSystem_collect_EndScreen : EventManager.GAEventType.MissionSystem_collect_MissionScreen,
            mission.type, mission.triggerValue, mission.levelID);
        BELNERENInfocCalls.MissionsSystem((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, mm.PlayerLevel,
            BELNERENInfocCalls.missionsSystemScene, (BELNERENInfocCalls.MissionsSystemComplete)mm.DoneMissionsCount, BELNERENInfocCalls.MissionsSystemAction.collect_diamond);

        MissionFrame[] frames = endScreen ? gameOverMissionFrames : missionFrames;
        ParticlesManager.Instance.ShowDiamondsAnim(frames[missionIndex].transform.position, mission.reward);
        mm.CollectMission(missionIndex);
    }

    public void SkipMissionByVideo(int missionIndex)
    {
        MissionsManager mm = MissionsManager.Instance;
        // A finished mission cannot be skipped. The index is stored so the video result can target
        // this mission.
        if (mm.currentActiveMissions[missionIndex].isDone || !CanSkipMission())
        {
            return;
        }
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        EventManager.TrackGAEvent(BoardManager.Instance.currentBoard == BoardManager.Board.gameOver ? EventManager.GAEventType.ScrEndGame_SkipMission : EventManager.GAEventType.ScrMissionScreen_SkipMission);

        mm.missionToUnlockByVideoAd = missionIndex;
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.unlockMission);
    }

    public void OpenChest()
    {
        MissionsManager mm = MissionsManager.Instance;
        if (!mm.AllMissionsAreDone || !mm.WaitingForOpenChest)
        {
            return;
        }
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        EventManager.TrackGAEvent(EventManager.GAEventType.ScrMissionScreen_OpenChestTap);
        BELNERENInfocCalls.MissionsSystem((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, mm.PlayerLevel,
            BELNERENInfocCalls.missionsSystemScene, BELNERENInfocCalls.MissionsSystemComplete.complete_4, BELNERENInfocCalls.MissionsSystemAction.open_chest);

        // Every mission not yet collected or skipped is collected before the chest reward, and new
        // missions are then generated.
        for (int i = 0; i < mm.currentActiveMissions.Length; i++)
        {
            if (!mm.currentActiveMissions[i].isCollected && !mm.currentActiveMissions[i].isSkipped)
            {
                mm.CollectMission(i);
            }
        }
        mm.WaitingForOpenChest = false;
        mm.CollectRewardForChest();
        mm.GenerateNewMissions();
    }
}
