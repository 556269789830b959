/*
 * Runs the first-run tutorial's game-over protection and its hint messages. Each game start reads
 * the stored tutorialWasShown value, and while it is 0 the run counts as a tutorial with
 * protection enabled. A level win stores 1, so later runs are normal. Callers report taps through
 * HandleInputDown and read GameOverProtection. ShowGameOverCause turns the recorded death cause
 * into a translated hint, or into built-in English text when no translation exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
    private static TutorialManager instance;
    public static TutorialManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public GameObject protectionMessageObject;
    public Text protectionMessageTxt;
    public GameObject gameOverCauseObject;
    public Text gameOverCauseTxt;

    public int protectedTapsCount = 3;
    public float messageShowTime = 2f;

    public bool gameOverProtectionToFirstInput;

    private bool tutorialRun;
    private int protectedTapsLeft;

    public bool GameOverProtection
    {
        // Protection holds while the first-input flag is set and, once that flag is cleared, for
        // protectedTapsLeft more taps. Outside a tutorial run it is always false.
        get { return tutorialRun && (gameOverProtectionToFirstInput || protectedTapsLeft > 0); }
    }

    bool TutorialActive
    {
        get { return GameDataManager.GetInt(GameDataManager.PrefsType.tutorialWasShown, 0) == 0; }
    }

    void Start()
    {
        GameManager.Instance.OnGameStart += HandleGameStart;
        GameManager.Instance.OnGameLevelWin += HandleGameLevelWin;
        // Messages are hidden on level unload as well as on start, so none carries into the next
        // level.
        LevelManager.Instance.OnLevelUnload += HideMessages;
        HideMessages();
    }

    void HandleGameStart()
    {
        tutorialRun = TutorialActive;
        gameOverProtectionToFirstInput = tutorialRun;
        protectedTapsLeft = tutorialRun ? protectedTapsCount : 0;
        HideMessages();
    }

    void HandleGameLevelWin()
    {
        tutorialRun = false;
        protectedTapsLeft = 0;
        // Only a win stores the flag, so a run lost during the tutorial leaves it at 0 and the
        // next start is a tutorial run again.
        GameDataManager.SetInt(GameDataManager.PrefsType.tutorialWasShown, 1);
    }

    public void HandleInputDown()
    {
        // Taps are not counted while the first-input flag is set. With protectedTapsCount 3, the
        // third counted tap brings the count to 0 and protection ends.
        if (!gameOverProtectionToFirstInput && protectedTapsLeft > 0)
        {
            protectedTapsLeft--;
        }
    }

    public void ShowGameOverProtectionMessageAndHide()
    {
        protectionMessageTxt.text = GetText("TutorialTapOnTurn", "Tap when the ball reaches a turn!");
        protectionMessageObject.SetActive(true);
        // Stopping first restarts the hide timer, so a repeated call keeps the message up for a
        // full messageShowTime. The name form is needed because StopCoroutine by name stops only
        // coroutines that were started by name.
        StopCoroutine("HideProtectionMessageCor");
        StartCoroutine("HideProtectionMessageCor");
    }

    IEnumerator HideProtectionMessageCor()
    {
        yield return new WaitForSeconds(messageShowTime);
        protectionMessageObject.SetActive(false);
    }

    public void ShowGameOverCause()
    {
        if (!tutorialRun)
            return;

        string cause;
        // Causes not listed reach default and show nothing. Missed teleports and tower holes share
        // one hint.
        switch (ExponeaManager.Instance.endLevelParameters.deathCause)
        {
            case ExponeaManager.EndLevelParameters.DeathCause.missed_turn:
                cause = GetText("TutorialMissedTurn", "Tap right when the ball reaches a turn!");
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.missed_jump:
                cause = GetText("TutorialMissedJump", "Tap to jump over the gap!");
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.missed_teleport:
            case ExponeaManager.EndLevelParameters.DeathCause.tower_hole:
                cause = GetText("TutorialMissedTeleport", "Tap on the teleport to use it!");
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.missed_barrier:
                cause = GetText("TutorialMissedBarrier", "Tap to avoid the barrier!");
                break;
            case ExponeaManager.EndLevelParameters.DeathCause.unnecessary_tap:
                cause = GetText("TutorialUnnecessaryTap", "Tap only at turns, jumps and teleports!");
                break;
            default:
                return;
        }

        // The protection message and its pending hide are stopped first, so the two messages never
        // show together.
        StopCoroutine("HideProtectionMessageCor");
        protectionMessageObject.SetActive(false);
        gameOverCauseTxt.text = cause;
        gameOverCauseObject.SetActive(true);
    }

    void HideMessages()
    {
        StopCoroutine("HideProtectionMessageCor");
        protectionMessageObject.SetActive(false);
        gameOverCauseObject.SetActive(false);
    }

    string GetText(string key, string defaultText)
    {
        string text = Translator.GetString(key);
        // A null or empty translation falls back to the given English text.
        return string.IsNullOrEmpty(text) ? defaultText : text;
    }
}
