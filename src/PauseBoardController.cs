/*
 * Runs the countdown for leaving pause. It hides the pause board but keeps its dimmers, shows the
 * label, and counts 3, 2, 1 with one real-time second between steps. It then shows the translated
 * final message and unpauses the game through GameManager.
 */
using UnityEngine;
using System.Collections;

public class PauseBoardController : MonoBehaviour {

    public GuiRectAnim myTxtAnim;

    public UnityEngine.UI.Text myTxt0;
	public UnityEngine.UI.Text myTxt1;

	[HideInInspector]public bool countdownIsRunning;
	private int countFrom = 3;
    private float intervalTme = 1;

	private string countdownMessageKey = "GetReady";
	private string finalMessageKey = "Go";

    public void StartCountdown()
    {
        // Stopped by name first, so a restart during a count begins again from countFrom and two
        // counts never run at once.
        StopCoroutine ("CountDown");
        StartCoroutine ("CountDown");
    }

	IEnumerator CountDown(){
		this.countdownIsRunning = true;
		BoardManager.Instance.boards[(int)BoardManager.Board.pause].HideWithoutDimmers ();

		this.myTxtAnim.Show ();
		myTxt0.text = Translator.GetValidatedString(countdownMessageKey);
		myTxt1.text = countFrom.ToString();
		for (int i = countFrom; i > 0; i--) {
			// Realtime waits keep running while the time scale is paused.
			yield return new WaitForSecondsRealtime(intervalTme);
			if (i == 1) {                
				this.myTxt0.text = string.Empty;
				myTxt1.text = Translator.GetValidatedString(finalMessageKey);
			} else {
				myTxt0.text =  Translator.GetValidatedString(countdownMessageKey);
				myTxt1.text = (i-1).ToString();
			}
		}
		// Called in the same frame as the final message change, so that message shows only while
		// the label hides.
		this.myTxtAnim.Hide ();
		GameManager.Instance.SetPause (false);
		this.countdownIsRunning = false;
	}
}
