/*
 * Decides whether to offer the rate-me board and handles its two buttons. ShowIfNeeded checks a
 * config flag, a stored once-only marker and a minimum of completed levels, then waits in real
 * time and switches to the board only if the game-over board is still current. The marker is
 * written only at that moment, so a delay that ends elsewhere leaves the popup eligible for a
 * later call.
 */
using System.Collections;
using UnityEngine;

public class RateMeController : MonoBehaviour
{
    public int minCompletedLevels = 2;

    bool CanShow()
    {
        return ParametersFromConfig.SHOW_RATE_ME_POPUP
            && GameDataManager.GetInt(GameDataManager.PrefsType.ShowRateMePopupWasShown, 0) == 0
            && GameDataManager.Instance.GetCompletedLevelsCount() >= minCompletedLevels;
    }

    public void ShowIfNeeded(float delay)
    {
        if (!CanShow())
            return;

        // Stopping by name first means repeated calls leave only the latest delay running.
        StopCoroutine("ShowAfter");
        StartCoroutine("ShowAfter", delay);
    }

    IEnumerator ShowAfter(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        if (BoardManager.Instance.currentBoard == BoardManager.Board.gameOver)
        {
            GameDataManager.SetInt(GameDataManager.PrefsType.ShowRateMePopupWasShown, 1);
            BoardManager.Instance.SwitchBoard(BoardManager.Board.rateMe);
        }
    }

    public void YesButton()
    {
        EventManager.TrackGAEvent(PluginsBinding.Instance.safeRateMePopup ? EventManager.GAEventType.ScrRateMe_Safe_Yes : EventManager.GAEventType.ScrRateMe_Unsafe_Yes);
        GameManager.Instance.GpgsButtonDown();
        GameManager.Instance.BackButton();
    }

    public void NoButton()
    {
        EventManager.TrackGAEvent(PluginsBinding.Instance.safeRateMePopup ? EventManager.GAEventType.ScrRateMe_Safe_No : EventManager.GAEventType.ScrRateMe_Unsafe_No);
        GameManager.Instance.BackButton();
    }
}
