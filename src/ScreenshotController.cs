/*
 * Captures a screenshot when the game-over board appears and controls the share button around it.
 * The button stays hidden until the capture coroutine has waited for the end of the frame and
 * requested the file. The screenshotTaken flag then lets later showings reuse that capture until
 * HideShareButton clears it.
 */
using System.Collections;
using UnityEngine;

public class ScreenshotController : MonoBehaviour
{
    private static ScreenshotController instance;
    public static ScreenshotController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ScreenshotController)) as ScreenshotController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public GameObject shareButton;
    public string screenshotFileName = "screenshot.png";

    private bool screenshotTaken;

    public string ScreenshotPath
    {
        get { return System.IO.Path.Combine(Application.persistentDataPath, screenshotFileName); }
    }

    public void HandleShowGameOverBoard()
    {
        if (!ParametersFromConfig.SHOW_SHARE_BUTTON)
        {
            shareButton.SetActive(false);
            return;
        }

        if (screenshotTaken)
        {
            shareButton.SetActive(true);
            return;
        }

        StopCoroutine("TakeScreenshot");
        StartCoroutine("TakeScreenshot");
    }

    IEnumerator TakeScreenshot()
    {
        // Hiding the button before waiting for the end of the frame keeps it out of the captured
        // image.
        shareButton.SetActive(false);
        yield return new WaitForEndOfFrame();
        ScreenCapture.CaptureScreenshot(screenshotFileName);
        screenshotTaken = true;
        shareButton.SetActive(true);
    }

    public void HideShareButton()
    {
        StopCoroutine("TakeScreenshot");
        screenshotTaken = false;
        shareButton.SetActive(false);
    }

    public void ShareButton()
    {
        // Pressing share before a capture has been requested does nothing.
        if (!screenshotTaken)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.share);
    }

    public void BackFromShareBoardSilent()
    {
        // Leaves only the share board, so calling this while another board is current does
        // nothing.
        if (BoardManager.Instance.currentBoard == BoardManager.Board.share)
            BoardManager.Instance.BackBoard();
    }
}
