/*
 * Plays a level automatically. After a level loads, the current input table becomes a list of tap
 * times, and on game start a coroutine waits through that list and raises AUTO_INPUT at each time.
 * Game over, level win and disabling the component stop it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoplayerObject : MonoBehaviour
{
    /// <summary>
    /// Seconds after game start for each input-table slot; zero means there is no input in that
    /// slot.
    /// </summary>
    float[] times;
    public static bool autoplayer = false;
    public static bool AUTO_INPUT = false;

    void OnEnable()
    {
        GameManager.Instance.OnGameStart += StartAutoplayCoroutine;
        GameManager.Instance.OnGameOver += StopAutoplayCoroutine;
        GameManager.Instance.OnGameLevelWin += StopAutoplayCoroutine;
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
        autoplayer = true;
    }

    void OnDisable()
    {
        autoplayer = false;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnGameStart -= StartAutoplayCoroutine;
            GameManager.Instance.OnGameOver -= StopAutoplayCoroutine;
            GameManager.Instance.OnGameLevelWin -= StopAutoplayCoroutine;
            LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
        }

        StopAutoplayCoroutine();
    }

    void HandleLevelLoadIsDone(int levelID)
    {
        PrepareAutoplayCoroutine();
    }

    void StartAutoplayCoroutine()
    {
        StartCoroutine(AutoplayCoroutine());
    }

    void StopAutoplayCoroutine()
    {
        // StopAllCoroutines ends every coroutine running on this component.
        StopAllCoroutines();
    }

    void PrepareAutoplayCoroutine()
    {
        // This must have run before game start, because AutoplayCoroutine reads times with no null
        // check.
        times = new float[GameTimer.Instance.currentInputTab.Length];

        var depth = SceneLookManager.Instance.GetFirstBrick().arrayDepth;
        for (int i = 0; i < times.Length; i++)
        {
            // Slots are read from the first brick's depth onward, and slots past the table's end
            // stay zero. With a step interval of 0.4, a set slot at i = 3 gets 3 × 0.4 + 0.2 =
            // 1.4, the middle of its step.
            if (GameTimer.Instance.currentInputTab.Length > depth && GameTimer.Instance.currentInputTab[depth])
                times[i] = i * GameTimer.Instance.currentStepInterval + (GameTimer.Instance.currentStepInterval / 2);
            else
                times[i] = 0;
            depth++;
        }
    }

    IEnumerator AutoplayCoroutine()
    {
        int index = -1;
        bool run = true;

        float startTime = GameTimer.Instance.GameTime;
        do
        {
            do
            {
                // index starts at -1 so the first pass checks slot 0; zero entries are skipped.
                index++;
                if (index >= times.Length)
                {
                    run = false;
                    break;
                }
            } while (times[index] == 0);
            if (!run)
                break;
            do
            {
                // Polls once per frame until the elapsed game time passes the scheduled time.
                yield return null;
            } while (GameTimer.Instance.GameTime - startTime <= times[index]);
            // Only ever set to true here; this class never resets it.
            AUTO_INPUT = true;
            if (PluginsBinding.Instance.galmelorDebug)
            {
                SoundManager.Instance.Play(SoundManager.Sound.notification);
            }
            if (PluginsBinding.Instance.galmelorDebug)
                Debug.Log("AUTO_INPUT times[index]: " + times[index] + ", real time: " + (Time.time - startTime));
        } while (run);
        yield return null;
    }
}
