/*
 * Runs a rhythm game's clock. When a level loads, it turns the level's BPM into a step interval.
 * LateUpdate then advances game time one step at a time, counting steps and beats and raising
 * OnStep and, after the count-in beats, OnFirstBeat. CorrectTime compares a brick's expected
 * attack time with the game clock: it sets the player-speed target that Update eases toward, and
 * it pulls the AudioSource back when playback drifts more than 0.1 s from the wall clock. Level
 * load, game start and game over arrive as events subscribed in Awake, and the component stays
 * disabled until game start. It also asks a server for the current time, falling back to the
 * device's UTC clock, to answer queries in seconds since 1970.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    /// <summary>
    /// Cached by the Instance getter after the first scene lookup.
    /// </summary>
    private static GameTimer instance;
    public Text musicDebugTxt;
    public Text debugTxt;
    public TextMesh debTextMesh;
    public Action<int> OnStep;
    public Action OnFirstBeat;
    public Action OnExpectInput;
    public string musicsPath = "Audio/Music/";
    public bool useEditorSceneCreatorMusic;
    public bool loadClipFromStreamingAssets;
    /// <summary>
    /// Steps per beat. It divides the BPM beat length: at 120 BPM and 2, a step lasts 60 / 120 / 2
    /// = 0.25 s. LateUpdate also counts a beat whenever stepsCount is a multiple of it.
    /// </summary>
    public int beatStepsInterval = 2;
    public int markedBeatStepsInterval = 4;
    /// <summary>
    /// OnFirstBeat fires on the first beat whose counter exceeds this value; the counter starts at
    /// 1 + startStep.
    /// </summary>
    public int startBeatsMarkOut = 8;

    bool synchronizeMusic = true;
    float[] samples = new float[64];
    float playerSpeedSpeed = 10;
    float maxCorrectionValue = 10;
    /// <summary>
    /// Dead zone in seconds for CorrectTime: a timing error with magnitude of at most 0.05 keeps
    /// the start speed.
    /// </summary>
    float trigger = 0.05f;
    public float currentStepInterval;
    public int currentStepsCounter;
    public int currentBeatsCounter;
    public int currentExpectedInputTapCount;
    public int currentPatchLength;
    public bool[] currentInputTab;
    /// <summary>
    /// Multipliers on startPlayerSpeed used by CorrectTime: 1.5 when the player is late for a
    /// brick, 0.5 when early.
    /// </summary>
    float maxVelocityChangeAcceleration = 1.5f;
    float maxVelocityChangeDeceleration = 0.5f;
    float towardsLerpSpeedFactor = 4f;
    public float currentBPM;
    public int currentLevelID;
    public float playerSpeed;
    private AudioSource musicSource;
    private AudioClip musicClip;
    /// <summary>
    /// Frames between forced garbage collections in LateUpdate; -1, or any value of zero or less,
    /// turns them off.
    /// </summary>
    int gcCollectInterval;

    #region targets & current states for stepFactor & playerSpeed

    int skipFramesFromCorrectTime;
    int _startStep;
    /// <summary>
    /// Has no storage of its own: it reads and writes the first brick's arrayDepth through
    /// SceneLookManager, so setting it changes the scene's first brick.
    /// </summary>
    public int startStep
    {
        get
        {
            return SceneLookManager.Instance.GetFirstBrick().arrayDepth;
        }
        set
        {
            SceneLookManager.Instance.SetFirstBrick(value);
        }
    }

    float playTime;
    /// <summary>
    /// Game time at which the first brick sits, e.g. startStep 8 with 0.25 s steps gives 2 s.
    /// </summary>
    public float StartTime
    {
        get
        {
            return currentStepInterval * startStep;
        }
    }
    /// <summary>
    /// The setter stores Time.time + value while the getter returns Time.time - playTime, so
    /// assigning X makes the clock read -X. StartGame assigns -StartTime, so the clock reads
    /// +StartTime at once and then runs with scaled time.
    /// </summary>
    public float GameTime
    {
        get
        {
            return Time.time - playTime;
        }
        set
        {
            playTime = Time.time + value;
        }
    }

    public float GameDeltaTime { get { return Time.deltaTime; } }
    /// <summary>
    /// Hides musicTimeOffset, which is nudged in 0.01 s steps by the two methods below; the setter
    /// adds it back so that writing and then reading agree.
    /// </summary>
    public float MusicTime
    {
        get
        {
            return musicSource.time - musicTimeOffset;
        }
        set
        {
            musicSource.time = value + musicTimeOffset;
        }
    }

    /// <summary>
    /// Returns the same 64-element array on every call; FixedUpdate raises the flag and each read
    /// clears it.
    /// </summary>
    public float[] Samples
    {
        get
        {
            if (needToUpdateSamples)
            {
                needToUpdateSamples = false;
            }
            return samples;
        }
    }

    bool needToUpdateSamples;
    float musicTimeOffset;
    float nextStepTime;
    float nextStepInputTime;
    int stepsCount;
    int deltaSteps;
    bool waitingForFirstBeat;
    bool setFirstCurrentStepFactor;
    float targetStepFactor;
    float targetPlayerSpeed;
    float playerSpeedLerpFactor;
    float startPlayerSpeed;
    #endregion

    #region utility funcs
    /// <summary>
    /// Expresses targetStepFactor, which LateUpdate reduces by one interval per step, in units of
    /// steps.
    /// </summary>
    public float NormalizedStepFactor { get { return targetStepFactor / currentStepInterval; } }
    #endregion

    public void AddMusicTimeOffset()
    {
        musicTimeOffset += 0.01f;
    }

    public void DecMusicTimeOffset()
    {
        musicTimeOffset -= 0.01f;
    }

    /// <summary>
    /// Extra steps added to every brick depth in CorrectTime, pushing expected attack times later;
    /// StopWaiting and HandleGameStart reset it to zero.
    /// </summary>
    public void StartWaiting(int steps)
    {
        deltaSteps += steps;
    }

    public void StopWaiting()
    {
        deltaSteps = 0;
    }

    bool baseMusicFixDone;

    public void ChangeMusicAutoSynchronization()
    {
        synchronizeMusic = !synchronizeMusic;
    }

    /// <summary>
    /// The clip path is musicsPath followed by the current level info's file name. Resources.Load
    /// yields null when nothing is found, which leaves the source without a clip.
    /// </summary>
    public void LoadMusicForLevel(int _levelID)
    {
        musicClip = Resources.Load(musicsPath + LevelManager.Instance.currentLevelInfo.streamingMP3FileName) as AudioClip;
        musicSource.clip = musicClip;
    }

    float musicStartTime;
    /// <summary>
    /// Clearing baseMusicFixDone keeps CorrectTime from moving the music until
    /// DelayedMusicSyncCheck has aligned it 0.25 s later. Coroutines are started by name so that
    /// StopMusic can stop them by name.
    /// </summary>
    public void PlayMusic(float fromTime = 0f)
    {
        MusicTime = fromTime;
        musicSource.Play();
        baseMusicFixDone = false;
        StartCoroutine("DelayedMusicSyncCheck", fromTime);
        Debug.Log("[DoGo] musicSource.isPlaying = " + musicSource.isPlaying + ", fromTime = " + fromTime);
    }

    /// <summary>
    /// Stops every fade and sync coroutine first, so none touches volume or time afterwards. On a
    /// win the music fades out over fixed updates; otherwise it stops at once.
    /// </summary>
    public void StopMusic()
    {
        StopCoroutine("MusicVolumeUp");
        StopCoroutine("MusicVolumeDown");
        StopCoroutine("DelayedMusicSyncCheck");
        if (GameManager.Instance.levelWin)
        {
            StartCoroutine("MusicVolumeDown");
        }
        else
        {
            musicSource.Stop();
        }
    }
    bool _loaded;
    float max;
    /// <summary>
    /// The expected attack is the middle of the brick's step. Example: depth 10, no waiting steps,
    /// 0.25 s interval gives 10 * 0.25 + 0.125 = 2.625. With GameTime 2.5, delta is 0.125, which is
    /// above the trigger, so the target becomes start speed * 0.5 with lerp factor 0.125 * 4 = 0.5.
    /// </summary>
    public void CorrectTime(Brick brick, bool afterInput = false)
    {
        int trueArrayDepth = brick.arrayDepth + deltaSteps;

        float attackTime = trueArrayDepth * currentStepInterval + currentStepInterval * 0.5f;
        float delta = attackTime - GameTime;

        // delta is computed before this adjustment, so the stroke shown and the speed choice below
        // both use the mid-step delta.
        if (afterInput)
        {
            attackTime -= currentStepInterval * 0.5f;
            PerfectTimeManager.Instance.ShowStroke(brick, Mathf.Abs(delta));
        }

        // The music position minus the time elapsed since musicStartTime; a positive value means
        // the audio is ahead. The fix subtracts it, but only when auto-sync is on, the first
        // alignment is done, the game is still running and the drift exceeds 0.1 s.
        float musicDeltaTime = musicSource.time - Time.time + musicStartTime; ;

        if (synchronizeMusic && baseMusicFixDone && !GameManager.Instance.gameOver && Mathf.Abs(musicDeltaTime) > 0.1f)
        {
            musicSource.time -= musicDeltaTime;
            Debug.Log(">>> MUSIC TIME FIX: pre: " + musicDeltaTime + " post: " + (musicSource.time - Time.time + musicStartTime));
        }
        // A positive delta means the brick's attack time is still ahead of the clock, so the
        // player slows; a negative delta means the player is late and speeds up.
        if (delta > trigger)
        {
            targetPlayerSpeed = startPlayerSpeed * maxVelocityChangeDeceleration;
        }
        else if (delta < -trigger)
        {
            targetPlayerSpeed = startPlayerSpeed * maxVelocityChangeAcceleration;
        }
        else
        {
            targetPlayerSpeed = startPlayerSpeed;
        }
        playerSpeedLerpFactor = Mathf.Abs(delta) * towardsLerpSpeedFactor;
    }

    /// <summary>
    /// Snaps to the target when it equals the start speed; otherwise eases toward it at a rate of
    /// deltaTime * lerp factor, so larger timing errors converge faster.
    /// </summary>
    void Update()
    {
        playerSpeed = targetPlayerSpeed == startPlayerSpeed ? targetPlayerSpeed : Mathf.Lerp(playerSpeed, targetPlayerSpeed, Time.deltaTime * playerSpeedLerpFactor);
    }

    public bool UseInputTab()
    {
        return currentInputTab.Length != 0;
    }

    void FixedUpdate()
    {
        needToUpdateSamples = true;
    }

    /// <summary>
    /// The AudioSource is added when absent. The server-time handler is subscribed before the
    /// request starts so that its result is stored, and the request waits for the plugin manager if
    /// it is not ready yet.
    /// </summary>
    void Awake()
    {
        gcCollectInterval = -1;
        musicTimeOffset = 0f;
        musicSource = GetComponent<AudioSource>();
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }

        GameManager.Instance.OnGameStart += HandleGameStart;
        GameManager.Instance.OnGameOver += HandleGameOver;
        GameManager.Instance.OnGameLevelWin += HandleGameOver;

        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;

        OnTimeFromServerRecieved += SetTimeFromServer;
        if (PluginManager.IsPluginManagerReady)
        {
            StartTimeFromServerRequest();
        }
        else
        {
            PluginManager.PluginManagerIsReadyEvent += StartTimeFromServerRequest;
        }
    }

    /// <summary>
    /// Looks up the scene object lazily and returns null when no GameTimer exists, so callers must
    /// check.
    /// </summary>
    public static GameTimer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameTimer)) as GameTimer;

                if (instance == null)
                {
                    return null;
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Disabled so that the Update, LateUpdate and FixedUpdate loops stay idle until StartGame
    /// enables them.
    /// </summary>
    private void Start()
    {
        enabled = false;
    }

    private void LateUpdate()
    {
        // On the first frame after InitLevel, seeds the factor with the current game time.
        if (setFirstCurrentStepFactor)
        {
            setFirstCurrentStepFactor = false;
            targetStepFactor = GameTime;
        }
        targetStepFactor += GameDeltaTime;

        // Moves forward at most one interval per frame, staying 10% of an interval behind
        // nextStepTime.
        if (GameTime >= nextStepInputTime)
        {
            nextStepInputTime += currentStepInterval;
        }

        // Fires at most one step per frame. If a frame spans several intervals, nextStepTime still
        // moves by only one, so the remaining steps fire on following frames.
        if (GameTime >= nextStepTime)
        {
            targetStepFactor -= currentStepInterval;
            nextStepTime += currentStepInterval;
            // With beatStepsInterval 2, every other step counts as a beat. The beat is counted
            // before OnStep fires.
            if (stepsCount % beatStepsInterval == 0)
            {
                currentBeatsCounter++;
                if (waitingForFirstBeat && currentBeatsCounter > startBeatsMarkOut)
                {
                    waitingForFirstBeat = false;
                    if (OnFirstBeat != null)
                    {
                        OnFirstBeat();
                    }
                }
            }

            // currentStepsCounter advances only when OnStep has a subscriber, while stepsCount
            // advances on every step.
            if (OnStep != null)
            {
                OnStep(currentStepsCounter);
                currentStepsCounter++;
            }
            stepsCount++;
        }

        if (gcCollectInterval > 0 && (Time.frameCount % gcCollectInterval == 0))
        {
            System.GC.Collect();
        }
    }

    /// <summary>
    /// The input tab goes first because it also loads the music; InitLevel takes the level id from
    /// GameManager rather than from the event argument.
    /// </summary>
    private void HandleLevelLoadIsDone(int levelID)
    {
        InitCurrentInputTab(levelID);
        InitLevel(GameManager.Instance.currentLevelID);
    }

    /// <summary>
    /// Resets waiting steps and maps the GC setting to a frame interval. Without Settings the
    /// forced collection is off, and an option not listed keeps the previous interval.
    /// </summary>
    private void HandleGameStart()
    {
        Debug.Log("[DoGo] GameTimer.HandleGameStart: Time.time = " + Time.time);
        deltaSteps = 0;
        skipFramesFromCorrectTime = 4;
        if (Settings.Instance == null)
        {
            gcCollectInterval = -1;
        }
        else
        {
            switch (Settings.Instance.currentGCCollectOption)
            {
                case Settings.GCCollectOption.off:
                    gcCollectInterval = -1;
                    break;
                case Settings.GCCollectOption._1:
                    gcCollectInterval = 1;
                    break;
                case Settings.GCCollectOption._5:
                    gcCollectInterval = 5;
                    break;
                case Settings.GCCollectOption._15:
                    gcCollectInterval = 15;
                    break;
                case Settings.GCCollectOption._30:
                    gcCollectInterval = 30;
                    break;
                case Settings.GCCollectOption._45:
                    gcCollectInterval = 45;
                    break;
                case Settings.GCCollectOption._60:
                    gcCollectInterval = 60;
                    break;
                case Settings.GCCollectOption._120:
                    gcCollectInterval = 120;
                    break;
                case Settings.GCCollectOption._240:
                    gcCollectInterval = 240;
                    break;
            }
        }
        StartGame();
    }
    /// <summary>
    /// After a win the music is not stopped here; disabling the component halts step events either
    /// way.
    /// </summary>
    void HandleGameOver()
    {
        if (!GameManager.Instance.levelWin)
        {
            StopMusic();
        }
        enabled = false;
    }

    /// <summary>
    /// Example: 120 BPM with 2 steps per beat gives 0.25 s steps. With startStep 0, the next step
    /// is due at 0.25 and input at 0.275, and the player speed is 5 / 0.25 = 20, meaning 5 units
    /// per step.
    /// </summary>
    void InitLevel(int id)
    {
        currentLevelID = id;
        currentBPM = LevelManager.Instance.currentLevelInfo.BPM;
        float QuartNoteValue = 60f / currentBPM;
        currentStepInterval = 60f / currentBPM / beatStepsInterval;

        nextStepTime = currentStepInterval + StartTime;
        nextStepInputTime = nextStepTime + currentStepInterval * 0.1f;
        stepsCount = startStep;
        currentBeatsCounter = 1 + startStep;
        currentStepsCounter = 1 + startStep;

        setFirstCurrentStepFactor = true;
        waitingForFirstBeat = true;

        playerSpeed = 5f / currentStepInterval;
        startPlayerSpeed = playerSpeed;
        targetPlayerSpeed = playerSpeed;
        Debug.LogWarning("[DoGo] Step Interval = " + currentStepInterval);
        Debug.Log("[DoGo] GameTimer.InitLevel: [END] Time.time = " + Time.time);

        // Starting from step zero mutes the source so MusicVolumeUp can fade it in; music switched
        // off in SoundManager mutes it in every case.
        if (startStep == 0)
            musicSource.volume = 0f;

        if (!SoundManager.Instance.music_on)
            musicSource.volume = 0;
    }

    /// <summary>
    /// Game clock and music both start at StartTime, the first brick's position, so the two line up
    /// from the first frame.
    /// </summary>
    void StartGame()
    {
        enabled = true;
        GameTime = -StartTime;
        PlayMusic(StartTime);
        StopCoroutine("MusicVolumeUp");
        if (startStep == 0 && SoundManager.Instance.music_on)
            StartCoroutine("MusicVolumeUp");
    }

    /// <summary>
    /// Each '1' in the level's input text marks an expected tap and any other character marks none.
    /// A missing asset throws when .text is read, is caught, and leaves an empty tab, for which
    /// UseInputTab returns false. The tap count subtracts the stopAndWait bricks, so it can go
    /// below zero.
    /// </summary>
    void InitCurrentInputTab(int levelID)
    {
        currentExpectedInputTapCount = 0;

        LoadMusicForLevel(levelID);

        try
        {
            string inputText = (Resources.Load(LevelManager.Instance.currentLevelInfo.inputFileName) as TextAsset).text;
            currentInputTab = new bool[inputText.Length];

            for (int i = 0; i < currentInputTab.Length; i++)
            {
                if (inputText[i] == '1')
                {
                    currentInputTab[i] = true;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("InitCurrentInputTab: e.Message = " + e.Message);
            currentInputTab = new bool[0];
        }

        for (int i = 0; i < currentInputTab.Length; i++)
        {
            if (currentInputTab[i])
            {
                currentExpectedInputTapCount++;
            }
        }

        int stopAndWaitBricksCount = SceneLookManager.Instance.GetBricksOfTypeCount(Brick.BehaviourType.stopAndWait);
        currentExpectedInputTapCount -= stopAndWaitBricksCount;
        currentPatchLength = currentInputTab.Length;
    }

    /// <summary>
    /// After 0.5 s, realigns the music with the game clock, then raises the volume by 0.015 per
    /// fixed update, about 67 updates to reach 1. On game over it stops and leaves the volume
    /// partway.
    /// </summary>
    IEnumerator MusicVolumeUp()
    {
        float vol = 0;
        musicSource.volume = vol;
        WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();
        yield return new WaitForSeconds(0.5f);
        if (debugTxt)
        {
            debugTxt.text = "[0.5s]: MusicTime = " + MusicTime.ToString("0.00")
                + ", GameTime = " + GameTime.ToString("0.00")
                + " (delta = " + (GameTime - MusicTime).ToString("0.00") + ")";
        }
        MusicTime = GameTime;
        do
        {
            vol += 0.015f;
            yield return waitForFixedUpdate;
            if (GameManager.Instance.gameOver)
            {
                yield break;
            }
            musicSource.volume = vol;
        }
        while (vol < 1);
        musicSource.volume = 1;
    }

    /// <summary>
    /// Lowers the volume by 0.02 per fixed update, about 50 updates, then stops playback.
    /// </summary>
    IEnumerator MusicVolumeDown()
    {
        float vol = 1;
        WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();
        do
        {
            vol -= 0.02f;
            yield return waitForFixedUpdate;
            musicSource.volume = vol;
        }
        while (vol > 0);
        musicSource.volume = 0;
        musicSource.Stop();
    }

    /// <summary>
    /// Sets musicStartTime so that CorrectTime's drift reads zero when the music position equals
    /// StartTime plus the real time elapsed. After 0.25 s it shifts the music by the measured
    /// difference and enables drift correction.
    /// </summary>
    IEnumerator DelayedMusicSyncCheck(float fromTime = 0f)
    {
        WaitForSeconds wait = new WaitForSeconds(0.25f);
        fromTime += 0.25f;
        musicStartTime = Time.time - StartTime;
        yield return wait;
        float currentTime = Time.time - StartTime;
        float hardTimeDiff = (currentTime - musicStartTime) - musicSource.time + fromTime;
        musicSource.time += hardTimeDiff;
        baseMusicFixDone = true;
    }

    /// <summary>
    /// Disabling the component stops the step clock and speed easing, while the audio is paused or
    /// resumed in step.
    /// </summary>
    public void SetPause(bool pause)
    {
        enabled = !pause;
        if (pause)
        {
            musicSource.Pause();
        }
        else
        {
            musicSource.Play();
        }
    }

    /// <summary>
    /// The arguments are kept in fields because a coroutine started by name receives none.
    /// Restarting replaces any slowdown already running.
    /// </summary>
    public void SlowDown(float speed = 3f, float minValue = 0f)
    {
        slowDownSpeed = speed;
        slowDownMinValue = minValue;
        StopCoroutine("SlowDownCor");
        StartCoroutine("SlowDownCor");
    }

    float slowDownSpeed;
    float slowDownMinValue;

    /// <summary>
    /// Lowers timeScale by speed per real second and clamps it at the minimum, with the pitch
    /// following so the music slows with the game; speed 3 takes 1 down to 0 in about 0.33 real
    /// seconds.
    /// </summary>
    IEnumerator SlowDownCor()
    {
        float timeScale = Time.timeScale;
        do
        {
            yield return null;
            timeScale -= (Time.unscaledDeltaTime * slowDownSpeed);
            if (timeScale < slowDownMinValue)
            {
                timeScale = slowDownMinValue;
            }

            Time.timeScale = timeScale;
            musicSource.pitch = timeScale;
        }
        while (timeScale > slowDownMinValue);
        Time.timeScale = slowDownMinValue;
        musicSource.pitch = slowDownMinValue;
    }

    public void DisableSlowDown()
    {
        StopCoroutine("SlowDownCor");
        Time.timeScale = 1f;
        musicSource.pitch = 1f;
    }
    public System.Action<DateTime> OnTimeFromServerRecieved;

    bool getTimeCoroutineIsRunning;
    public bool timeRecievedFromServer;
    DateTime serverTime;
    float serverTimeUpdateRealtimeSinceStartup;
    /// <summary>
    /// The Unix epoch, from which every seconds and days value below is counted.
    /// </summary>
    System.DateTime janFirst1970 = new System.DateTime(1970, 1, 1);
    double startAppTotalSeconds;

    /// <summary>
    /// Skips the call while a request is in flight, so only one request runs at a time.
    /// </summary>
    public void StartTimeFromServerRequest()
    {
        if (getTimeCoroutineIsRunning)
        {
            return;
        }
        StartCoroutine(GetTimeFromServerCor());
    }

    /// <summary>
    /// The flag clears once the response arrives. A parse failure passes the device's UTC time to
    /// subscribers and leaves timeRecievedFromServer false. The finally block disposes the request
    /// on both paths.
    /// </summary>
    IEnumerator GetTimeFromServerCor()
    {
        getTimeCoroutineIsRunning = true;
        DateTime timeFromServer = new DateTime();

        WWW www = new WWW(ParametersFromConfig.GAME_TIME_SERVER_URL);
        yield return www;
        getTimeCoroutineIsRunning = false;
        try
        {
            timeFromServer = DateTime.Parse(www.text);
        }
        catch (Exception)
        {
            if (OnTimeFromServerRecieved != null)
            {
                OnTimeFromServerRecieved(System.DateTime.Now.ToUniversalTime());
            }
            yield break;
        }
        finally
        {
            www.Dispose();
        }
        if (OnTimeFromServerRecieved != null)
        {
            OnTimeFromServerRecieved(timeFromServer);
        }
        timeRecievedFromServer = true;
    }

    /// <summary>
    /// Seconds since the epoch at app start as the server sees it. Example: server time 1,000,000 s
    /// at realtime 10 gives 999,990, and at realtime 70 GetNowSeconds returns 1,000,060.
    /// </summary>
    void SetTimeFromServer(DateTime _serverTime)
    {
        serverTime = _serverTime;
        startAppTotalSeconds = (serverTime - janFirst1970).TotalSeconds - Time.realtimeSinceStartup;
        serverTimeUpdateRealtimeSinceStartup = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest integer, with ties going to even, and throws when the
    /// value exceeds the int range.
    /// </summary>
    public int GetNowSeconds()
    {
        int res = 0;
        if (timeRecievedFromServer)
        {
            res = Convert.ToInt32(startAppTotalSeconds + Time.realtimeSinceStartup);
        }
        else
        {
            res = Convert.ToInt32((DateTime.Now.ToUniversalTime() - janFirst1970).TotalSeconds);
        }
        return res;
    }
    /// <summary>
    /// Always uses the device clock, rounded to whole days.
    /// </summary>
    public int GetNowDays()
    {
        return Convert.ToInt32((DateTime.Now.ToUniversalTime() - janFirst1970).TotalDays);
    }

    public int ConvertDateTimeToNowSeconds(DateTime time)
    {
        return Convert.ToInt32((time - janFirst1970).TotalSeconds);
    }

    /// <summary>
    /// Advances the server time by the real seconds since it arrived; without a server time it logs
    /// an error and returns the device's local time.
    /// </summary>
    public DateTime GetServerLocalTime()
    {
        if (timeRecievedFromServer)
        {
            return serverTime.AddSeconds(Time.realtimeSinceStartup - serverTimeUpdateRealtimeSinceStartup);
        }
        Debug.LogError("[DoGo] error ::: timeRecievedFromServer = " + timeRecievedFromServer);
        return System.DateTime.Now; 
    }

    /// <summary>
    /// On resume, retries the server request only if no server time has arrived yet, the network is
    /// reachable and the plugin manager is ready.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (!timeRecievedFromServer && Application.internetReachability != NetworkReachability.NotReachable && PluginManager.IsPluginManagerReady)
            {
                StartTimeFromServerRequest();
            }
        }
    }
}
