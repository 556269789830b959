/*
 * Places a text label above a brick and picks one of four prepared text and animation variants by
 * the screen quadrant the brick falls in. While enabled, it turns toward the camera each frame.
 * Show activates the chosen variant and starts ShowCor, which waits and then fades the message in.
 * HideWithAnim runs HideCor, which plays the Hide clip, fades the text out and ends in Hide.
 * ChangeColor writes to the material stored in Start, so Start must run first.
 */
using UnityEngine;
using System.Collections;

public class PathMarker : MonoBehaviour
{
	public Transform trans;

	TextMesh currentTextMesh;
	Animation currentAnim;

	public float offsetY;
	
	Material myMaterial;
	Material myHiscoreMaterial;
	
	Vector3 scale0;
	Vector3 scale1;
	Vector3 scale2;
	
	Vector3 vector3Zero;

    public Camera mainCamera;

	public Animation[] anims;
	public TextMesh[] texts;
    public MeshRenderer[] rends;
    public MeshRenderer[] hiscoreRends;
	public SpriteRenderer[] spriteRends;
	public SpriteRenderer[] spriteRendsBg;
	
	enum MyPos
	{
		LU,LD,RD,RU
	}
	
	MyPos myCurrentPos;
	
	/// <summary>
	/// Splits the screen at its centre. In the right half, a point above centre maps to LD and one
	/// below to LU; in the left half, above maps to RD and below to RU. The enum order 0..3 indexes
	/// texts and anims, so both arrays need at least four entries.
	/// </summary>
	void DetermineCurrentPos ()
	{
		Vector3 screenPos = mainCamera.WorldToScreenPoint (trans.position);
		
		if (screenPos.x > Screen.width * 0.5f) {
			if (screenPos.y > Screen.height * 0.5f) {
				myCurrentPos = MyPos.LD;
			} else {
				myCurrentPos = MyPos.LU;
			}
		} else {
			if (screenPos.y > Screen.height * 0.5f) {
				myCurrentPos = MyPos.RD;
			} else {
				myCurrentPos = MyPos.RU;
			}
		}			
	}
	
	void Start () {


		for (int i = 0; i < anims.Length; i++) {
			// Plays every variant's Show clip at 1.5 times normal speed.
			anims [i] ["Show"].speed = 1.5f;
		}

		// Reading material on the first renderer gives it its own instance. Later renderers are
		// given that same instance, so one colour assignment reaches all of them.
		for (int i = 0; i < rends.Length; i++) {
			if(i == 0){
				myMaterial = rends[i].material;
			}else{
				rends[i].material = myMaterial;
			}
		}

        for (int i = 0; i < hiscoreRends.Length; i++)
        {
            if (i == 0)
            {
                myHiscoreMaterial = hiscoreRends[i].material;
            }
            else
            {
                hiscoreRends[i].material = myHiscoreMaterial;
            }
        }
		
		currentTextMesh = texts [0];

		// c0 and c1 are the text colour at alpha 0 and alpha 1, the two ends of the fades.
		c0 = c1 = currentTextMesh.color;
		c0.a = 0;
		c1.a = 1;

		// Hides and disables the marker, so it stays off until Show is called.
		Hide();

		enabled = false;
	}

	bool needToEnableRenderers;

	/// <summary>
	/// Records whether the object was active so that ShowRenderers re-enables only what this call
	/// turned off. It needs a prior Show to have set currentAnim.
	/// </summary>
	public void HideRenderers(){
		needToEnableRenderers = gameObject.activeSelf;
		if (needToEnableRenderers) {
			currentTextMesh.GetComponent<MeshRenderer> ().enabled = false;
			foreach (MeshRenderer mr in currentAnim.GetComponentsInChildren<MeshRenderer>()) {
				mr.enabled = false;
			}
		}
	}
	
	public void ShowRenderers(){		
		if (needToEnableRenderers) {
			currentTextMesh.GetComponent<MeshRenderer> ().enabled = true;
			foreach (MeshRenderer mr in currentAnim.GetComponentsInChildren<MeshRenderer>()) {
				mr.enabled = true;
			}
		}
	}

	public float rotateLerpSpeed = 6;	
	/// <summary>
	/// Eases the rotation toward facing the camera, using the camera's up vector. A factor of
	/// deltaTime times 6 covers about a tenth of the remaining angle per frame at 60 fps.
	/// </summary>
	void Update () {
		trans.rotation = Quaternion.Lerp (trans.rotation, Quaternion.LookRotation (CameraMove.Instance.cameraTrans.position - trans.position, CameraMove.Instance.cameraTrans.up), Time.deltaTime * rotateLerpSpeed);
	}
	public void ChangeColor (Color textColor, Color bgColor, Color hiscoreBgColor)
	{
		c0 = c1 = textColor;
		c0.a = 0;
		c1.a = 1;

		for (int i = 0; i < texts.Length; i++) {
			texts [i].color = textColor;
		}

		myMaterial.color = bgColor;
        // Checked because an empty hiscoreRends leaves no material to colour.
        if (myHiscoreMaterial)
        {
            myHiscoreMaterial.color = hiscoreBgColor;
        }

		for (int i = 0; i < spriteRends.Length; i++) {
			spriteRends[i].color = textColor;
		}

		for (int i = 0; i < spriteRendsBg.Length; i++) {
			spriteRendsBg[i].color = bgColor;
		}
    }

	public bool show;
	string myMsg;

	/// <summary>
	/// Position is the brick's position raised by offsetY, and the quadrant is taken from that
	/// final position. Only the matching text and animation objects stay active. The text is
	/// cleared so an old message is not visible during ShowCor's wait. Both coroutines are stopped
	/// by name first so a pending hide cannot cut off the new show.
	/// </summary>
	public void Show (Brick targetBrick, string msg)
	{
		if (!Settings.Instance.debugEnabledEffects) {
			return;
		}

		show = true;
		
		trans.LookAt (CameraMove.Instance.cameraTrans);
		gameObject.SetActive (true);
		enabled = true;
		trans.position = targetBrick.trans.position + new Vector3 (0, offsetY, 0);
		
		DetermineCurrentPos ();
		
		currentTextMesh = texts [(int)myCurrentPos];

		for (int i = 0; i < texts.Length; i++) {
			texts[i].gameObject.SetActive(i == (int)myCurrentPos);
		}
		
		currentAnim = anims [(int)myCurrentPos];

		for (int i = 0; i < anims.Length; i++) {
			anims [i].gameObject.SetActive (i == (int)myCurrentPos);
		}
		
		currentAnim.Play ("Show");


		currentTextMesh.text = string.Empty;

		myMsg = msg;
		StopCoroutine ("ShowCor");
		StopCoroutine ("HideCor");
		StartCoroutine ("ShowCor");
	}

	Color c0;
	Color c1;

	/// <summary>
	/// Waits 0.5 s, then about a third of a second more while factor rises at 3 per second. The
	/// text then appears at alpha 0 and fades to full over another third of a second.
	/// </summary>
	IEnumerator ShowCor(){
		yield return new WaitForSeconds(0.5f);
		float factor = 0;
		float speed = 3;
		do {
			factor += Time.deltaTime*speed;
			yield return 0;
		} while(factor < 1);
		currentTextMesh.color = c0;

		currentTextMesh.text = myMsg;

		factor = 0;		
		do {
			factor += Time.deltaTime*speed;
			currentTextMesh.color = Color.Lerp (c0, c1, factor);
			yield return 0;
		} while(factor < 1);
	}
	
	public void Hide ()
	{
		show = false;
		gameObject.SetActive (false);
		enabled = false;
	}

	/// <summary>
	/// Acts only while show is true, so calling it on a hidden marker does nothing; a running
	/// ShowCor is stopped.
	/// </summary>
	public void HideWithAnim(){
		if (show) {
			StopCoroutine ("ShowCor");
			StopCoroutine ("HideCor");
			StartCoroutine ("HideCor");
		}
	}

	/// <summary>
	/// Holds for 0.5 s of unscaled time, so pauses do not stretch the hold. It then clears show,
	/// plays Hide and fades the text at speed 5, which takes about 0.2 s. The loop continues until
	/// the fade is done and the clip has stopped. At any check, if BoardManager has no current
	/// board, the marker hides at once.
	/// </summary>
	IEnumerator HideCor ()
	{

		float endTime = Time.unscaledTime + 0.5f;

		do {
			if(BoardManager.Instance.currentBoard == BoardManager.Board.none){
				Hide ();
				yield break;
			}
			yield return 0;
		} while(Time.unscaledTime < endTime);

		show = false;

		currentAnim.Play ("Hide");


		float speed = 5;
		
		float factor = 0;		
		do {
			factor += Time.deltaTime*speed;
			currentTextMesh.color = Color.Lerp (c1, c0, factor);
			yield return 0;

			if(BoardManager.Instance.currentBoard == BoardManager.Board.none){
				Hide ();
				yield break;
			}

		} while(factor < 1 || currentAnim.isPlaying);
		
		Hide ();
	}

	/// <summary>
	/// Overrides the sprite colours set by ChangeColor until ChangeColor is called again.
	/// </summary>
	public void HighlightCheckpoint(){
		for (int i = 0; i < spriteRends.Length; i++) {
			spriteRends[i].color = Color.white;
		}

		for (int i = 0; i < spriteRendsBg.Length; i++) {
			spriteRendsBg[i].color = Color.green;
		}
	}
}
