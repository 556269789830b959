/*
 * Grades each tap by how far it lands from the beat, tracks the combo and collected notes, and
 * turns notes into up to three crowns shown as filling images. Game start resets the counters,
 * except when a game is continued. ShowStroke is called per tap to score it and report it to
 * missions and the end-level tap counters. CheckCrowns grants a diamond reward the moment each
 * crown threshold is crossed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerfectTimeManager : MonoBehaviour
{
    private static PerfectTimeManager instance;
    public static PerfectTimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(PerfectTimeManager)) as PerfectTimeManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public GuiAnim guiAnim;
    public Text comboTxt;
    public Image[] crownImages;

    /// <summary>
    /// Tap windows are fractions of the step interval. With a 0.5 s step, a tap within 0.1 s is
    /// perfect and within 0.2 s is good; anything later is bad.
    /// </summary>
    public float perfectTimeFactor = 0.2f;
    public float goodTimeFactor = 0.4f;
    public int perfectNotes = 2;
    public int goodNotes = 1;
    /// <summary>
    /// Fractions of maxNotes that each crown needs, in ascending order; CheckCrowns and UpdateView
    /// index them by CrownsCount.
    /// </summary>
    public float[] crownThresholds = new float[] { 0.3f, 0.6f, 0.9f };

    public Color perfectColor = new Color(1f, 0.82f, 0.1f);
    public Color goodColor = new Color(1f, 0.55f, 0.1f);
    public Color badColor = new Color(1f, 0.2f, 0.2f);

    public int CrownsCount { get; private set; }
    public int currentMaxCombo;
    public int currentCombo;

    private int notes;
    private int maxNotes;

    void Start()
    {
        GameManager.Instance.OnGameStart += HandleGameStart;
        LevelManager.Instance.OnLevelUnload += HandleLevelUnload;
    }

    void HandleGameStart()
    {
        // A continued game keeps crowns, max combo and notes, but the current combo always
        // restarts.
        if (!GameManager.Instance.continueGame)
        {
            CrownsCount = 0;
            currentMaxCombo = 0;
            notes = 0;
        }
        currentCombo = 0;
        // The note ceiling assumes every expected tap is perfect: 50 taps × 2 notes gives 100.
        maxNotes = GameTimer.Instance.currentExpectedInputTapCount * perfectNotes;
        UpdateView();
        guiAnim.Show();
    }

    void HandleLevelUnload()
    {
        guiAnim.Hide();
    }

    public void ShowStroke(Brick brick, float absDeltaSeconds)
    {
        if (!GameManager.Instance.IsPlaying)
            return;

        Brick targetBrick = brick.GetInputNextBrick();
        // A tap with no following brick breaks the combo and is neither graded nor counted.
        if (targetBrick == null)
        {
            currentCombo = 0;
            UpdateView();
            return;
        }

        float stepInterval = GameTimer.Instance.currentStepInterval;
        ExponeaManager.EndLevelParameters.TapQuality quality;
        int gainedNotes = 0;
        Color strokeColor;

        if (absDeltaSeconds <= stepInterval * perfectTimeFactor)
        {
            quality = ExponeaManager.EndLevelParameters.TapQuality.perfect;
            MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.tapPerfect, 1);
            gainedNotes = perfectNotes;
            strokeColor = perfectColor;
            currentCombo++;
        }
        else if (absDeltaSeconds <= stepInterval * goodTimeFactor)
        {
            quality = ExponeaManager.EndLevelParameters.TapQuality.good;
            MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.tapGood, 1);
            gainedNotes = goodNotes;
            strokeColor = goodColor;
            currentCombo++;
        }
        else
        {
            quality = ExponeaManager.EndLevelParameters.TapQuality.bad;
            MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.tabBad, 1);
            strokeColor = badColor;
            currentCombo = 0;
        }

        ExponeaManager.Instance.endLevelParameters.AddTapCounter(quality, GetTapObstacle(brick, targetBrick));

        // The missions combo counter is set to the new best rather than incremented.
        if (currentCombo > currentMaxCombo)
        {
            currentMaxCombo = currentCombo;
            MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.combo, currentMaxCombo);
        }

        if (PlayerMovingTowards.Instance.stroke != null)
        {
            PlayerMovingTowards.Instance.stroke.Show(brick.posCenter, brick.trans.rotation, strokeColor);
        }

        if (gainedNotes > 0)
        {
            ParticlesManager.Instance.ShowNoteAnim(brick.posCenter, gainedNotes);
            notes += gainedNotes;
            CheckCrowns();
        }

        UpdateView();
    }

    ExponeaManager.EndLevelParameters.TapObstacle GetTapObstacle(Brick brick, Brick targetBrick)
    {
        if (brick.myBehaviourType == Brick.BehaviourType.teleport)
            return ExponeaManager.EndLevelParameters.TapObstacle.teleport;
        if (targetBrick.myBehaviourType == Brick.BehaviourType.jump)
            return ExponeaManager.EndLevelParameters.TapObstacle.jump;
        if (targetBrick.myBehaviourType == Brick.BehaviourType.barrier)
            return ExponeaManager.EndLevelParameters.TapObstacle.barrier;
        return ExponeaManager.EndLevelParameters.TapObstacle.turn;
    }

    void CheckCrowns()
    {
        // Loops so that one gain can cross several thresholds when they lie close together. With
        // maxNotes 100 and thresholds 0.3/0.6/0.9, the first crown needs 30 notes. When maxNotes
        // is 0 (no expected taps), no crown is ever awarded.
        while (maxNotes > 0 && CrownsCount < crownThresholds.Length && notes >= maxNotes * crownThresholds[CrownsCount])
        {
            // The position is read before incrementing, so the reward appears at the crown just
            // earned.
            Vector3 crownPosition = GetActiveCrownPosition();
            CrownsCount++;
            // Reward types are consecutive from crown_1, so the nth crown maps to crown_1 + n - 1.
            SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(
                SceneDiamondsRewardManager.LevelDiamondRewardType.crown_1 + CrownsCount - 1,
                crownPosition, GameManager.Instance.UseHardMode);
        }
    }

    void UpdateView()
    {
        comboTxt.text = currentCombo > 1 ? Translator.GetString("Combo") + " " + currentCombo : string.Empty;

        for (int i = 0; i < crownImages.Length; i++)
        {
            if (i < CrownsCount)
            {
                crownImages[i].fillAmount = 1f;
            }
            else if (i == CrownsCount && maxNotes > 0 && i < crownThresholds.Length)
            {
                // Only the next unearned crown fills partially, across its own band. With maxNotes
                // 100 and thresholds 0.3/0.6, crown two shows (45 - 30) / (60 - 30) = 0.5 at 45
                // notes.
                float from = i == 0 ? 0f : maxNotes * crownThresholds[i - 1];
                float to = maxNotes * crownThresholds[i];
                crownImages[i].fillAmount = Mathf.Clamp01((notes - from) / (to - from));
            }
            else
            {
                crownImages[i].fillAmount = 0f;
            }
        }
    }

    public Vector3 GetActiveCrownPosition()
    {
        // Clamped to the last image so a position is still returned after all crowns are earned.
        return crownImages[Mathf.Min(CrownsCount, crownImages.Length - 1)].transform.position;
    }
}
