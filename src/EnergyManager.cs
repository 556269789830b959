/*
 * Tracks the player's energy (lives), persists it through GameDataManager and drives the energy
 * board UI through four states: emptying, filling, infinite and infinite24h. Init reads the saved
 * flags to choose a state. ChangeState toggles the object groups and buttons for that state and
 * enables the component only while filling, so Update's once-per-second countdown to the next
 * refill runs only then. The infinite24h state counts down from a stored start time in a
 * coroutine, first asking GameTimer for server time when none has arrived yet. Purchases, videos
 * and diamond spending raise CurrentEnergy, whose setter clamps at zero and refreshes the counters
 * and the reported life balance.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class EnergyManager : MonoBehaviour
{
    /// <summary>
    /// Turns on the LogWarning/Log tracing throughout; it has no effect on behaviour.
    /// </summary>
    public bool debug;
    /// <summary>
    /// When set, Awake forces the infinite state and skips Init, and most public entry points
    /// return at once, so energy is never spent or granted.
    /// </summary>
    public bool bypassEnergyManager;
    /// <summary>
    /// Length of the timed infinite period in seconds (24 hours), added to the stored start time to
    /// get its end.
    /// </summary>
    private int infiniteEnergyDurationInSec = 86400;

    private static EnergyManager instance;
    /// <summary>
    /// Backing value for CurrentEnergy. Code should assign through the property so the clamp, the
    /// counter texts and the tracking all run.
    /// </summary>
    private ObscuredInt currentEnergy;
    public Text[] energyCountTxt;

    public Text[] timeToNextEnergyIncreaseTxt;
    public Text[] timeToInfiniteEnergyEndsTxt;
    public GameObject infiniteEnergyButtonObject;
    public GameObject buyXEnergyButtonObject;
    public GameObject buyXEnergyForDiamondsButtonObject;
    public GameObject buyXEnergyForVideoButtonObject;

    /// <summary>
    /// Chosen by ChangeState only; HasEnergy, DecreaseEnergy, UpdateBoard and the ad checks all
    /// branch on it.
    /// </summary>
    private State currentState;

    public GameObject[] objectsEnabledOnlyIfFullEnergy;
    public GameObject[] objectsEnabledOnlyIfFilling;
    public GameObject[] objectsEnabledOnlyIfInfinite;

    /// <summary>
    /// Moment, in GameTimer.GetNowSeconds units, when the filling countdown reaches zero; it is
    /// also written to prefs as nextEnergyIncreaseTime.
    /// </summary>
    private int timeOfNextEnergyIncrease;
    private bool initialized;
    /// <summary>
    /// Realtime threshold that limits Update's countdown work to about once per second; starting at
    /// 0 makes the first enabled frame run it at once.
    /// </summary>
    private float nextStepTime;

    /// <summary>
    /// Shared buffer for the formatted time written to several Text components in one pass.
    /// </summary>
    string tmpTimeString = string.Empty;
    private bool waitingForTimeFromServer;

    /// <summary>
    /// Energy granted by AddEnergyIAppBuy, indexed by packID, so only IDs 0 to 2 are valid.
    /// </summary>
    int[] packValues = {10, 30, 50};

    public Text priceForRefillWithDiamondsTxt;
    public Text numberOfBallsRefillByDiamondsDescription;
    public Text numberOfBallsRefillByDiamondsIconTxt;
    public Text numberOfBallsRefillByVideoDescription;
    public Text numberOfBallsRefillByVideoIconTxt;
    /// <summary>
    /// These caches start at -1 so the first Update*Label call always writes its text.
    /// </summary>
    int currentPriceForRefillWithDiamonds = -1;
    int currentNumberOfBallsRefillByDiamonds = -1;
    /// <summary>
    /// Starts at 10 rather than -1, so an update to 10 is skipped and the video labels keep their
    /// existing text. AddEnergyVideoBuy grants this value even before any UpdateBoard has run.
    /// </summary>
    int currentNumberOfBallsRefillByVideo = 10;
    /// <summary>
    /// Ten one-shot slots indexed by lives % 10, rebuilt by InitCanShowEndGameAd; CanShowEngGameAd
    /// clears a slot when it uses it.
    /// </summary>
    public bool[] canShowEndGameAd;
    /// <summary>
    /// False until the ad list has parsed cleanly; while false, CanShowEngGameAd always refuses.
    /// </summary>
    private bool initialisedSuccessfully;

    public static EnergyManager Instance
    {
        // Resolves lazily with FindObjectOfType and caches the result; returns null when no
        // EnergyManager exists in the scene.
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(EnergyManager)) as EnergyManager;

                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public int CurrentEnergy
    {
        get { return currentEnergy; }
        // Negative values clamp to 0, so DecreaseEnergy at 0 leaves 0. The life balance is
        // reported as -1 while in the infinite state. With bypass on, the UI texts and the run-out
        // event are skipped.
        set
        {
            int previousEnergy = currentEnergy;
            currentEnergy = value;
            if (currentEnergy < 0)
                currentEnergy = 0;

            if (currentState == State.infinite) ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, -1);
            else ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, currentEnergy);

            if (bypassEnergyManager) return;

            for (int i = 0; i < energyCountTxt.Length; i++)
            {
                energyCountTxt[i].text = GetCurrentEnerdyCounterString();
            }

            // Fires only on the step from a positive value to 0, so assigning 0 again does not
            // track the event twice.
            if (currentEnergy == 0 && previousEnergy > 0)
            {
                ExponeaManager.Instance.TrackEvent(ExponeaManager.Event.run_out_of_lives);
            }

            if (debug)
                Debug.LogWarning("CurrentEnergy ::: set ::: value = " + currentEnergy + ", currentState = " + currentState);
        }
    }

    /// <summary>
    /// Formats as current/max, for example "7/30" with 7 energy and a start energy of 30.
    /// </summary>
    public string GetCurrentEnerdyCounterString()
    {
        return currentEnergy + "/" + ParametersFromConfig.GAME_START_ENERGY;
    }

    /// <summary>
    /// Handler for cloud-save load and post-logout pref deletion; re-running Init rebuilds the
    /// state from the new prefs.
    /// </summary>
    private void AllPlayerPrefsChanged()
    {
        if (!bypassEnergyManager) Init();
    }

    void Awake()
    {
        // Subscribed before the bypass check, so a pref reload still calls the handler, which then
        // does nothing under bypass.
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;

        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;

        if (bypassEnergyManager)
        {
            currentState = State.infinite;
            return;
        }

        // Starts disabled so Update does not run until ChangeState enables it for the filling
        // state.
        if (!initialized)
        {
            this.enabled = false;
            if (debug)
                Debug.LogWarning("this.enabled = " + this.enabled);
            Init();
        }

        // Runs the resume logic once at startup, so time that passed while the app was closed can
        // trigger a refill or restart the 24h countdown.
        OnApplicationPause(false);

    }

    /// <summary>
    /// Each case sets the three object groups, the buy buttons and the energyFilling pref, and
    /// leaves the component enabled only for filling. The pref flag is what lets Init restore the
    /// filling state after a restart.
    /// </summary>
    void ChangeState(State toState)
    {
        if (debug)
            Debug.LogWarning("ChangeState ::: to state = " + toState + ", prev state = " + currentState);
        currentState = toState;

        switch (currentState)
        {
        case State.emptying:
            for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)
            {
                objectsEnabledOnlyIfFilling[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)
            {
                objectsEnabledOnlyIfInfinite[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++)
            {
                objectsEnabledOnlyIfFullEnergy[i].SetActive(true);
            }

            // In emptying, the video button is always hidden and the diamond button follows
            // CanShowBuyForDiamondsButton.
            buyXEnergyButtonObject.SetActive(true);
            buyXEnergyForVideoButtonObject.SetActive(false);
            buyXEnergyForDiamondsButtonObject.SetActive(CanShowBuyForDiamondsButton());

            for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
            {
                timeToInfiniteEnergyEndsTxt[i].text = string.Empty;
            }

            this.enabled = false;
            GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 0);
            break;

        case State.filling:
            for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++)
            {
                objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)
            {
                objectsEnabledOnlyIfInfinite[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)
            {
                objectsEnabledOnlyIfFilling[i].SetActive(true);
            }
            if (debug)
                Debug.LogWarning("in ChangeState timeOfNextEnergyIncrease " + timeOfNextEnergyIncrease + ", za tyle: " + (timeOfNextEnergyIncrease - GameTimer.Instance.GetNowSeconds()));

            buyXEnergyButtonObject.SetActive(true);
            buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());

            buyXEnergyForDiamondsButtonObject.SetActive(CanShowBuyForDiamondsButton());


            for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
            {
                timeToInfiniteEnergyEndsTxt[i].text = string.Empty;
            }
            GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 1);
            // Enabling the component starts Update's per-second countdown toward
            // timeOfNextEnergyIncrease.
            this.enabled = true;
            break;

        case State.infinite:
            for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++)
            {
                objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)
            {
                objectsEnabledOnlyIfFilling[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)
            {
                objectsEnabledOnlyIfInfinite[i].SetActive(true);
            }

            buyXEnergyButtonObject.SetActive(false);
            buyXEnergyForDiamondsButtonObject.SetActive(false);
            buyXEnergyForVideoButtonObject.SetActive(false);

            this.enabled = false;

            ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, -1);

            for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
            {
                timeToInfiniteEnergyEndsTxt[i].text = string.Empty;
            }
            GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 0);
            break;

        case State.infinite24h:
            for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++)
            {
                objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)
            {
                objectsEnabledOnlyIfFilling[i].SetActive(false);
            }

            for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)
            {
                objectsEnabledOnlyIfInfinite[i].SetActive(true);
            }

            buyXEnergyButtonObject.SetActive(false);
            buyXEnergyForDiamondsButtonObject.SetActive(false);
            buyXEnergyForVideoButtonObject.SetActive(false);

            this.enabled = false;

            // Starts, or waits for server time to start, the countdown that ends this state.
            WaitForDisableInfinite24h();
            GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 0);
            break;
        }
    }

    /// <summary>
    /// StopAllCoroutines first so a previous countdown never runs beside the new one; it also stops
    /// HiddingVideoButtonFix. The remaining time is start + 86400 − now: with a start of 1000 and
    /// now 50000 it is 37400 s, shown as "10:23:20".
    /// </summary>
    private void WaitForDisableInfinite24h()
    {
        if (debug)
            Debug.Log("WaitForDisableInfinite24h " + GameTimer.Instance.GetNowSeconds());
        StopAllCoroutines();
        if (GameTimer.Instance.timeRecievedFromServer)
        {
            StartCoroutine("WaitForDisableInfinite24hCor",
                GameDataManager.GetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, 0) + infiniteEnergyDurationInSec - GameTimer.Instance.GetNowSeconds());
        }
        else
        {
            // Removing before adding keeps a single subscription when this runs several times, for
            // example on repeated resumes, before server time arrives.
            GameTimer.Instance.OnTimeFromServerRecieved -= StartDisableInfinite24hCor;
            GameTimer.Instance.OnTimeFromServerRecieved += StartDisableInfinite24hCor;
            GameTimer.Instance.StartTimeFromServerRequest();
        }
    }

    /// <summary>
    /// Same remaining-time formula as above but measured from the server time passed in, then
    /// unsubscribes so the handler runs once.
    /// </summary>
    void StartDisableInfinite24hCor(DateTime time)
    {
        Debug.LogWarning("____GameDataManager.GetInt( GameDataManager.PrefsType.startEnergyInfinite24hTime ) ) = " + GameDataManager.GetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, 0));
        StartCoroutine("WaitForDisableInfinite24hCor",
            GameDataManager.GetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, 0) + infiniteEnergyDurationInSec - GameTimer.Instance.ConvertDateTimeToNowSeconds(time));
        GameTimer.Instance.OnTimeFromServerRecieved -= StartDisableInfinite24hCor;
    }

    /// <summary>
    /// If the period already ended while the app was away, seconds is 0 or less and the loop is
    /// skipped, so the state ends at once. Each pass shows the time and then waits one realtime
    /// second.
    /// </summary>
    IEnumerator WaitForDisableInfinite24hCor(int seconds)
    {
        if (debug)
            Debug.Log("WaitForDisableInfinite24hCor " + seconds);
        while (seconds > 0)
        {
            tmpTimeString = GetTimeString(seconds--);

            for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
            {
                timeToInfiniteEnergyEndsTxt[i].text = tmpTimeString;
            }
            yield return new WaitForSecondsRealtime(1f);
        }

        // Clears the flag before the refill and save so a restart does not re-enter infinite24h.
        // Refill may already switch to emptying; the explicit ChangeState covers the case where
        // energy was already full.
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite24h, 0);
        Refill();
        GameDataManager.Instance.Save();
        ChangeState(State.emptying);
    }

    /// <summary>
    /// Order matters: the target time must be set and saved before ChangeState enables Update,
    /// which reads it.
    /// </summary>
    void StartTimerToRefillEnergy()
    {
        SetTimeOfNextEnergyIncrease();
        ChangeState(State.filling);
    }

    /// <summary>
    /// Starts regeneration only when energy is 0 and nothing is regenerating yet, then refreshes
    /// the board.
    /// </summary>
    public void Show()
    {
        if (CanStartTimerToRefillEnergy())
        {
            StartTimerToRefillEnergy();
        }

        UpdateBoard();
    }

    /// <summary>
    /// Pulls fresh prices from PluginsBinding. In filling it re-evaluates both buy buttons and
    /// refreshes the diamond and video labels from config; in every other state only the video
    /// button is re-evaluated.
    /// </summary>
    void UpdateBoard()
    {
        PluginsBinding.Instance.UpdatePricesForEmpty();
        switch (currentState)
        {
        case State.filling:

            buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
            buyXEnergyForDiamondsButtonObject.SetActive(CanShowBuyForDiamondsButton());

            UpdatePriceForRefillWithDiamonds(ParametersFromConfig.PRIZE_FOR_REFILL_WITH_DIAMONDS);
            UpdateNumberOfBallsRefillByDiamonds(ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_DIAMONDS);
            UpdateNumberOfBallsRefillByVideo(ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_VIDEO);
            break;

        case State.emptying:
        case State.infinite24h:
        case State.infinite:

            buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
            break;
        }
    }

    bool CanShowBuyForVideoButton()
    {
        return ParametersFromConfig.SHOW_REFILL_BY_VIDEO && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.refillEnergy);
    }

    /// <summary>
    /// The money check uses a fixed 100. The last condition keeps the refill from being offered
    /// when it would exceed the start energy: with a start energy of 30, 22 energy and a refill of
    /// 10, only 8 fit, so the button stays hidden.
    /// </summary>
    bool CanShowBuyForDiamondsButton()
    {
        return ParametersFromConfig.SHOW_REFILL_BY_DIAMONDS
               && MissionsManager.Instance.HasMoney(100)
               && ParametersFromConfig.GAME_START_ENERGY - CurrentEnergy >= ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_DIAMONDS;
    }

    /// <summary>
    /// Branch order sets priority: permanent infinite first, then the 24h flag, then a missing
    /// energy value (-1 default, a fresh install) which starts full, then a saved filling flag, and
    /// otherwise the plain stored value in emptying.
    /// </summary>
    void Init()
    {
        Debug.LogWarning("Convert.ToInt32( time ): \n" + GameTimer.Instance.ConvertDateTimeToNowSeconds(DateTime.Now) + "\n" + Int32.MaxValue);
        if (debug)
            Debug.LogWarning("Init");

        initialized = true;

        if (GameDataManager.GetInt(GameDataManager.PrefsType.energyInfinite, 0) == 1)
        {
            ChangeState(State.infinite);
        }
        else if (GameDataManager.GetInt(GameDataManager.PrefsType.energyInfinite24h, 0) == 1)
        {
            ChangeState(State.infinite24h);
        }
        else if (GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy, -1) == -1)
        {
            CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;
            ChangeState(State.emptying);
        }
        else if (GameDataManager.GetInt(GameDataManager.PrefsType.energyFilling, 0) == 1)
        {
            CurrentEnergy = GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy, 0);
            // If no increase time was saved, it defaults to now, so the next Update or resume
            // refills immediately.
            timeOfNextEnergyIncrease = GameDataManager.GetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, GameTimer.Instance.GetNowSeconds());

            ChangeState(State.filling);
        }
        else
        {
            CurrentEnergy = GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy, 0);
            ChangeState(State.emptying);
            if (debug)
                Debug.LogWarning("//standardowa sytuacja! CurrentEnergy = " + CurrentEnergy + ", currentState = " + currentState);

            // On the first launch after an update, a player below the start energy is topped up.
            if (GameDataManager.ApplicationLaunchType == GameDataManager.ApplicationLaunchTypes.firstLaunchAfterUpdate
                && CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
            {
                if (debug)
                    Debug.LogWarning("Refill at first start after update: GameDataManager.GetApplicationLaunchType = " + GameDataManager.ApplicationLaunchType);
                Refill();
            }
        }

        // Init can run again on pref reloads, so the handler is removed before it is added to
        // avoid firing twice per game start.
        GameManager.Instance.OnGameStart -= HandleGameStart;
        GameManager.Instance.OnGameStart += HandleGameStart;

        if (PluginManager.IsPluginManagerReady)
        {
            InitCanShowEndGameAd();
        }
        else
        {
            PluginManager.PluginManagerIsReadyEvent += InitCanShowEndGameAd;
        }
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds, dropping the hour field when it is 0: 3725
    /// gives "01:02:05" and 125 gives "02:05".
    /// </summary>
    string GetTimeString(int sec)
    {
        int s = sec;
        int mi = sec / 60;
        int h = sec / (60 * 60);

        mi = mi - (h * 60);
        s = s - (mi * 60) - (h * 60 * 60);

        if (h > 0)
        {
            return h.ToString("00") + ":" + mi.ToString("00") + ":" + s.ToString("00");
        }
        else
        {
            return mi.ToString("00") + ":" + s.ToString("00");
        }
    }

    void UpdateTxt(int sec)
    {
        if (debug)
            Debug.Log("UpdateTxt " + sec);

        tmpTimeString = GetTimeString(sec);

        for (int i = 0; i < timeToNextEnergyIncreaseTxt.Length; i++)
        {
            timeToNextEnergyIncreaseTxt[i].text = tmpTimeString;
        }
    }

    /// <summary>
    /// Infinite states always report energy; otherwise at least one unit must remain.
    /// </summary>
    public bool HasEnergy()
    {
        if (currentState == State.infinite || currentState == State.infinite24h)
        {
            if (debug)
                Debug.LogWarning("HasEnergy = true; currentState = " + currentState);
            return true;
        }

        if (debug)
            Debug.LogWarning("HasEnergy = " + (CurrentEnergy > 0));
        return CurrentEnergy > 0;
    }

    /// <summary>
    /// Infinite states spend nothing. In the other states the setter's clamp stops at 0, and the
    /// new value is saved immediately.
    /// </summary>
    public void DecreaseEnergy()
    {
        if (bypassEnergyManager) return;

        if (debug)
            Debug.LogWarning("DecreaseEnergy: currentEnergy = " + CurrentEnergy);

        switch (currentState)
        {
        case State.infinite:
            return;
        case State.infinite24h:
            return;
        case State.emptying:
        case State.filling:
            CurrentEnergy--;
            EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy, GAResourceFlowType.Sink, EventManager.ResourceItemType.Gameplay, EventManager.ResourceItemID.Lost_Game, 1);
            break;
        }

        SaveDataToPrefs();

        if (CurrentEnergy < 0)
        {
            Debug.LogWarning("[GalmeLor] cos poszlo nie tak");
        }
    }

    /// <summary>
    /// Adds a single unit and returns to emptying once the start energy is reached, refreshing the
    /// board if it is open.
    /// </summary>
    void IncreaseEnergy()
    {
        if (debug)
            Debug.LogWarning("IncreaseEnergy: from " + CurrentEnergy + " to " + (CurrentEnergy + 1));
        CurrentEnergy++;
        SaveDataToPrefs();
        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.emptying);
        }
        if (BoardManager.Instance.currentBoard == BoardManager.Board.energy)
        {
            UpdateBoard();
        }
    }

    /// <summary>
    /// The interval is chosen by whether a refill video is currently available, and the result is
    /// persisted so restarts resume the same countdown.
    /// </summary>
    void SetTimeOfNextEnergyIncrease()
    {
        if (PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.refillEnergy))
        {
            timeOfNextEnergyIncrease = GameTimer.Instance.GetNowSeconds() + ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC;
        }
        else
        {
            timeOfNextEnergyIncrease = GameTimer.Instance.GetNowSeconds() + ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC_IF_NO_VIDEO;
        }
        GameDataManager.SetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, timeOfNextEnergyIncrease);
    }

    /// <summary>
    /// Runs only while enabled, which ChangeState allows only in filling. When the countdown hits 0
    /// it performs a full Refill, not a single step, which normally moves the state to emptying.
    /// </summary>
    void Update()
    {
        if (Time.realtimeSinceStartup > nextStepTime)
        {
            nextStepTime = Time.realtimeSinceStartup + 1;

            int secondsLeft = timeOfNextEnergyIncrease - GameTimer.Instance.GetNowSeconds();

            if (secondsLeft <= 0)
            {
                UpdateTxt(secondsLeft);

                Refill();

                EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.Recorvery, EventManager.ResourceItemID.Wait_Time, 1);

                // A new target is stored even after the refill. If the state left filling, the
                // check below disables the component, so that target only matters if filling
                // restarts.
                SetTimeOfNextEnergyIncrease();
                if (debug)
                    Debug.LogWarning("IN UPDATE() timeOfNextEnergyIncrease sets to: " + timeOfNextEnergyIncrease + " (GetNowSeconds()+ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC)");
            }
            else
            {
                UpdateTxt(secondsLeft);
            }

            // Re-shows the video button once an ad becomes available while the energy board is
            // open.
            if (currentState == State.filling
                    && BoardManager.Instance.currentBoard == BoardManager.Board.energy
                    && !(buyXEnergyForVideoButtonObject.activeInHierarchy))
            {
                buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
            }
        }

        // Catches any state change made during this frame, for example by Refill, and stops the
        // per-second loop.
        if (currentState != State.filling)
        {
            enabled = false;
            UpdateBoard();
        }
    }

    /// <summary>
    /// Unity calls this on pause and resume, and Awake calls it with false. On resume in filling, a
    /// passed deadline gives a full refill; in infinite24h the countdown is rebuilt from the stored
    /// start, which makes up for time spent paused.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (debug)
            Debug.LogWarning("OnApplicationPause: pause = " + pause + ", currentState = " + currentState);
        if (!initialized)
            Init();

        switch (currentState)
        {
        case State.filling:
            if (!pause)
            {
                int elapsedSecondsOverNextIncrease = GameTimer.Instance.GetNowSeconds() - timeOfNextEnergyIncrease;
                if (debug)
                    Debug.LogWarning("elapsedSecondsOverNextIncrease = " + elapsedSecondsOverNextIncrease + ", GetNowSeconds() = " + GameTimer.Instance.GetNowSeconds() + ", timeOfNextEnergyIncrease = " + timeOfNextEnergyIncrease);
                if (elapsedSecondsOverNextIncrease >= 0)
                {
                    Refill();

                    EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.Recorvery, EventManager.ResourceItemID.Wait_Time, ParametersFromConfig.GAME_START_ENERGY);
                }
            }
            break;
        case State.infinite24h:
            if (!pause)
            {
                WaitForDisableInfinite24h();
            }
            break;
        case State.emptying:
        case State.infinite:
            break;
        }

        if (pause)
        {
            // On pause only the energy value is saved; the state flags are written when the state
            // changes.
            SaveDataToPrefs();
        }
        if (debug)
            Debug.LogWarning("this.enabled = " + this.enabled);
    }

    /// <summary>
    /// When energy is 0 and still emptying, a fresh next-increase time is written to prefs before
    /// the object goes away.
    /// </summary>
    void OnDestroy()
    {
        if (CanStartTimerToRefillEnergy())
        {
            SetTimeOfNextEnergyIncrease();
        }

    }

    void SaveDataToPrefs()
    {
        if (debug)
            Debug.LogWarning("SaveDataToPrefs: timeOfNextEnergyIncrease = " + timeOfNextEnergyIncrease + ", CurrentEnergy = " + CurrentEnergy);
        GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, CurrentEnergy);
    }

    /// <summary>
    /// Only requests the video; the energy is granted elsewhere, presumably through
    /// AddEnergyVideoBuy once the ad reports a reward.
    /// </summary>
    public void ShowVideoToRefillEnergy()
    {
        if (bypassEnergyManager) return;
        BELNERENInfocCalls.GetLives((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.getLivesSource, BELNERENInfocCalls.GetLivesAction.watch_video_click);

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Video_Tap);

        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.refillEnergy);
    }

    /// <summary>
    /// Tops up to the start energy only when below it, so an already full or over-full value is
    /// left unchanged; the board is refreshed either way if it is open.
    /// </summary>
    public void Refill()
    {
        if (debug)
            Debug.LogWarning("Refill");
        if (bypassEnergyManager) return;

        if (CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
        {
            EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.ADS, EventManager.ResourceItemID.Watch_Video, ParametersFromConfig.GAME_START_ENERGY - CurrentEnergy);

            CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;

            ChangeState(State.emptying);
            SaveDataToPrefs();
        }
        if (BoardManager.Instance.currentBoard == BoardManager.Board.energy)
        {
            UpdateBoard();
        }
    }

    public void AddEnergyButton(int packID)
    {
    }

    public void InfiniteEnergyButton()
    {
    }

    /// <summary>
    /// packID outside 0 to 2 throws. The total may exceed the start energy, and the state switches
    /// to emptying only once it reaches at least that value, so a small pack leaves a running
    /// filling countdown in place.
    /// </summary>
    public void AddEnergyIAppBuy(int packID)
    {
        if (bypassEnergyManager) return;

        CurrentEnergy += packValues[packID];
        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.IAP, EventManager.ResourceItemID.Energy_Pack, packValues[packID]);
        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.emptying);
        }
        SaveDataToPrefs();
        if (LevelManager.Instance.isLevelLoaded)
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();
        }
        UpdateBoard();
    }

    /// <summary>
    /// The result is at least the start energy: with a start of 30 and 3 energy, a grant of 10
    /// gives 13, which is raised to 30. The state always becomes emptying.
    /// </summary>
    public void AddEnergyVideoBuy()
    {
        if (bypassEnergyManager) return;

        if (LevelManager.Instance.isLevelLoaded)
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();
        }

        CurrentEnergy += currentNumberOfBallsRefillByVideo;
        if (CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
        {
            CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;
        }
        ChangeState(State.emptying);
        SaveDataToPrefs();
        if (BoardManager.Instance.currentBoard == BoardManager.Board.energy)
        {
            UpdateBoard();
        }
    }

    public void VideoAdClosed()
    {
        StartCoroutine("HiddingVideoButtonFix");
    }

    /// <summary>
    /// After a first short delay, polls every 0.33 s and updates the video button until it can be
    /// shown or the player leaves the energy board. A StopAllCoroutines call in
    /// WaitForDisableInfinite24h ends it early.
    /// </summary>
    IEnumerator HiddingVideoButtonFix()
    {
        yield return new WaitForSecondsRealtime(0.33f);
        bool canShow = false;
        do
        {
            yield return new WaitForSecondsRealtime(0.33f);
            canShow = CanShowBuyForVideoButton();
            buyXEnergyForVideoButtonObject.SetActive(canShow);
            if (PluginsBinding.Instance.galmelorDebug)
                Debug.Log("[GalmeLor] HiddingVideoButtonFix ::: canShow = " + canShow + ", currentBoard = " + BoardManager.Instance.currentBoard + ", t = " + Time.time);
        }
        while (BoardManager.Instance.currentBoard == BoardManager.Board.energy && !canShow);
    }

    /// <summary>
    /// The state change writes energyFilling 0. The separate energyInfinite flag is what makes Init
    /// pick this state on later launches.
    /// </summary>
    public void InfiniteEnergy()
    {
        if (bypassEnergyManager) return;
        ChangeState(State.infinite);
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite, 1);
        if (LevelManager.Instance.isLevelLoaded)
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();
        }
        UpdateBoard();
    }

    public void InfiniteEnergy24h()
    {
        if (bypassEnergyManager) return;
        // The start time must be stored before ChangeState, because ChangeState immediately
        // computes the remaining time from it.
        if (GameTimer.Instance.timeRecievedFromServer)
        {
            GameDataManager.SetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, GameTimer.Instance.GetNowSeconds());
        }
        else
        {
            // This handler is added before ChangeState adds StartDisableInfinite24hCor. Plain C#
            // delegates run in subscription order, so the start time is written before the
            // countdown reads it.
            GameTimer.Instance.OnTimeFromServerRecieved += HandleGetTimeFromServer;
            GameTimer.Instance.StartTimeFromServerRequest();
            waitingForTimeFromServer = true;
        }
        ChangeState(State.infinite24h);
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite24h, 1);

        if (LevelManager.Instance.isLevelLoaded)
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();
        }

        // Forces a save so the 24h flag and start time survive an immediate quit.
        GameDataManager.Instance.Save();
        UpdateBoard();
    }

    /// <summary>
    /// Adds a fixed 20 energy; the value is not capped at the start energy.
    /// </summary>
    public void AddEnergyStarterPackBuy()
    {
        if (bypassEnergyManager) return;

        int starterPackEnergy = 20;

        CurrentEnergy += starterPackEnergy;
        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.emptying);
        }
        SaveDataToPrefs();
        UpdateBoard();
    }

    /// <summary>
    /// Same flow as InfiniteEnergy24h, but without returning to the default board or the explicit
    /// save.
    /// </summary>
    public void InfiniteEnergy24hProPackBuy()
    {
        if (bypassEnergyManager) return;
        if (GameTimer.Instance.timeRecievedFromServer)
        {
            GameDataManager.SetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, GameTimer.Instance.GetNowSeconds());
        }
        else
        {
            GameTimer.Instance.OnTimeFromServerRecieved += HandleGetTimeFromServer;
            GameTimer.Instance.StartTimeFromServerRequest();
            waitingForTimeFromServer = true;
        }
        ChangeState(State.infinite24h);
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite24h, 1);
        UpdateBoard();
    }

    /// <summary>
    /// Records the server time as the start of the 24h period, then unsubscribes so later time
    /// replies do not move it.
    /// </summary>
    void HandleGetTimeFromServer(DateTime time)
    {
        Debug.LogWarning("SetInt: startEnergyInfinite24hTime: time = " + time);
        GameDataManager.SetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, GameTimer.Instance.ConvertDateTimeToNowSeconds(time));
        Debug.LogWarning("SetInt: startEnergyInfinite24hTime: " + GameTimer.Instance.ConvertDateTimeToNowSeconds(time));

        GameTimer.Instance.OnTimeFromServerRecieved -= HandleGetTimeFromServer;
        waitingForTimeFromServer = false;
    }

    /// <summary>
    /// The configured price is shown and checked before anything changes, so a player without
    /// enough money gets only the tap event. The energy is granted and saved before the cost is
    /// spent.
    /// </summary>
    public void AddEnergyBuy5For100Diamonds()
    {
        if (bypassEnergyManager) return;
        int cost = ParametersFromConfig.PRIZE_FOR_REFILL_WITH_DIAMONDS;
        UpdatePriceForRefillWithDiamonds(cost);

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Infinite_Tap);

        if (MissionsManager.Instance.HasMoney(cost) == false)
        {
            return;
        }

        int numberOfBallsRefillByDiamonds = ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_DIAMONDS;

        UpdateNumberOfBallsRefillByDiamonds(numberOfBallsRefillByDiamonds);

        CurrentEnergy += numberOfBallsRefillByDiamonds;
        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy, GAResourceFlowType.Source, EventManager.ResourceItemType.Diamonds, EventManager.ResourceItemID.Watch_Video, numberOfBallsRefillByDiamonds);
        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.emptying);
        }
        SaveDataToPrefs();
        if (LevelManager.Instance.isLevelLoaded)
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();
        }

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Diamonds_Purchased);

        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.diamonds, GAResourceFlowType.Sink, EventManager.ResourceItemType.Energy_Buy, EventManager.ResourceItemID.Energy_Buy, cost);
        MissionsManager.Instance.SpendMoney(cost);

        ExponeaManager.Instance.TrackVirtualPaymentEvent("Buy Energy For Diamonds", ExponeaManager.CauseOfResourcesSpend.energy_board, cost, ExponeaManager.TypeOfResourcesSpend.diamonds);

        UpdateBoard();
    }

    /// <summary>
    /// Each of these label setters writes text only when the value changed since the last call.
    /// </summary>
    void UpdatePriceForRefillWithDiamonds(int newVal)
    {
        if (currentPriceForRefillWithDiamonds == newVal) return;
        currentPriceForRefillWithDiamonds = newVal;
        priceForRefillWithDiamondsTxt.text = newVal.ToString();
    }

    void UpdateNumberOfBallsRefillByDiamonds(int newVal)
    {
        if (currentNumberOfBallsRefillByDiamonds == newVal) return;
        currentNumberOfBallsRefillByDiamonds = newVal;
        numberOfBallsRefillByDiamondsDescription.text = newVal.ToString("N0");
        numberOfBallsRefillByDiamondsIconTxt.text = "+" + newVal;
    }

    void UpdateNumberOfBallsRefillByVideo(int newVal)
    {
        if (currentNumberOfBallsRefillByVideo == newVal) return;
        currentNumberOfBallsRefillByVideo = newVal;
        numberOfBallsRefillByVideoDescription.text = newVal.ToString("N0");
        numberOfBallsRefillByVideoIconTxt.text = "+" + newVal;
    }

    /// <summary>
    /// Re-arms the end-game ad slots whenever a game starts at a multiple of 10 energy, including
    /// 0.
    /// </summary>
    void HandleGameStart()
    {
        if (CurrentEnergy % 10 == 0)
        {
            InitCanShowEndGameAd();
        }
    }

    /// <summary>
    /// Parses a semicolon list such as "1;4;7" into slots 1, 4 and 7. An empty string, a non-number
    /// or a value outside 0 to 9 throws, which leaves the feature off until a later successful
    /// parse.
    /// </summary>
    void InitCanShowEndGameAd()
    {
        canShowEndGameAd = new bool[10];
        try
        {
            string[] numbers = ParametersFromConfig.GAME_SHOW_GAMEOVER_AD_ON_LIVES.Split(';');
            for (int i = 0; i < numbers.Length; i++)
            {
                canShowEndGameAd[int.Parse(numbers[i])] = true;
            }
            initialisedSuccessfully = true;
        }
        catch (Exception e)
        {
            Debug.LogError("[GalmeLor] InitCanShowEndGameAd ::: exception: " + e.Message);
            initialisedSuccessfully = false;
        }
    }

    /// <summary>
    /// Maps lives onto a slot by lives % 10, so 14 uses slot 4, and lives must be non-negative to
    /// give a valid index. A slot answers true once and then stays false until it is re-armed.
    /// </summary>
    public bool CanShowEngGameAd(int lives)
    {
        if (!initialisedSuccessfully || currentState == State.infinite || currentState == State.infinite24h) return false;

        if (canShowEndGameAd[lives % 10])
        {
            canShowEndGameAd[lives % 10] = false;
            return true;
        }

        return false;
    }
    /// <summary>
    /// True only when energy is 0 and no regeneration is running; Show and OnDestroy use it.
    /// </summary>
    public bool CanStartTimerToRefillEnergy()
    {
        return CurrentEnergy == 0 && currentState == State.emptying;
    }

    /// <summary>
    /// emptying: no regeneration, component disabled. filling: Update counts down to a refill.
    /// infinite24h: timed by a coroutine. infinite: permanent, with no timer.
    /// </summary>
    enum State
    {
        emptying,
        filling,
        infinite24h,
        infinite
    }
}
