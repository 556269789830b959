/*
 * Slides a UI RectTransform between the local position it has at Awake and a hide position offset
 * from it, usually far enough to sit just outside the parent canvas. Show and Hide only set the
 * target through the show flag, stamp the start time and enable the component. Update then eases
 * toward the target each frame and disables itself on arrival. Show, ShowImmediately and Hide run
 * Awake themselves if it has not run yet, so they work before the object is first activated.
 * Related image anims and game objects are shown and hidden along with the rect.
 */
using UnityEngine;

public class GuiRectAnim : MonoBehaviour, IShowable {

	#region FIELDS
	public enum AnimDirection{
		up,
		down,
		right,
		left,
		custom,
	}

	public AnimDirection myDirection = AnimDirection.up;
	
	private Vector3 showPosLocal;
	/// <summary>
	/// Only used as the slide target; UpdateHidePos, EditPositions and EditHideDeltaPosition keep
	/// it in step.
	/// </summary>
	private Vector3 hidePosLocal;
	
	/// <summary>
	/// For the custom direction this inspector offset is the hide delta; for the other directions
	/// UpdateHidePos overwrites it.
	/// </summary>
	public Vector2 hideOrDeltaPos;
	
	private Vector3 showPos;
	private Vector3 hidePos;

	public bool hideImmediatelyAtAwake = false;
	public bool showShowAnimAtAwake = false;
	
	public bool disableObjectOnHide = false;
	
	public float speed = 0.5f; 
	public float zakladka = 0.01f; // o tyle musi zniknać poza ekranem



	public bool show = false;
	private RectTransform trans;
    private RectTransform canvasRect;
	
	
	
	#endregion
	#region Debug
	/// <summary>
	/// Real time of the last Show or Hide call; Update measures elapsed time from here, not per
	/// frame.
	/// </summary>
	private float tmpTime;
	private float deltaTime;
	
	[HideInInspector]
	public bool dontChangeButton = false;

	public bool DEBUG = false;
	

	#endregion;
	#region Additional
	
	private UnityEngine.UI.Button myButton;
	
	public GuiImageAnim[] relatedImageAnims;
	
	public GameObject[] relatedGameObjects;

	#endregion
	
	#region Private Fields
	
	/// <summary>
	/// Show, ShowImmediately and Hide call Awake directly, so this keeps its setup from running
	/// twice.
	/// </summary>
	private bool awaked = false;

	/// <summary>
	/// Makes the first Show recompute the hide position and snap there, so the first reveal always
	/// slides in from outside.
	/// </summary>
	private bool fixFirstShow = true;
	
	#endregion
	
	#region UNITY
	
	void Awake(){
		if(DEBUG){
			Debug.LogError("Awake! awaked = "+awaked);
		}
		if(awaked){
			return;
		}
        
		myButton = GetComponent<UnityEngine.UI.Button>();
		var tmpCanvas = GetComponentInParent<UnityEngine.Canvas>();
		// Without a parent canvas the object is switched off and awaked stays false, so every
		// later Show or Hide tries Awake again.
		if(tmpCanvas == null){
			gameObject.SetActive(false);
			Debug.LogError("canvas==null "+name);
			return;
		}
        canvasRect = tmpCanvas.GetComponent<RectTransform>();
        awaked = true;

		trans = GetComponent<RectTransform>();
		
		showPosLocal = trans.localPosition;
		// Starts from the inspector offset, with z taken from the resting position; UpdateHidePos
		// replaces this for non-custom directions.
		hidePos = showPosLocal + (Vector3)hideOrDeltaPos;
		hidePos.z = showPosLocal.z;
		
		if(DEBUG){
			Debug.LogError("!!!!!!!!!!!! this.enabled = false; trans.localPosition = "+trans.localPosition+" >>>> name = "+name);
		}
		
		// Snaps to the hide position, then Show (through fixFirstShow) starts a slide back to the
		// resting position.
		if(showShowAnimAtAwake){
			UpdateHidePos();
			trans.localPosition = hidePos;
			this.Show();
		}
		
		hidePosLocal = hidePos;
		
		if(hideImmediatelyAtAwake){
			UpdateHidePos();

			show = false;
			trans.localPosition = hidePosLocal;
			
			if(disableObjectOnHide){
				gameObject.SetActive(false);
			}
		}
		
		// The component stays enabled only when a slide was started above; otherwise Update would
		// run with no target set.
		if(!showShowAnimAtAwake){
			this.enabled = false;
		}
		if(DEBUG){
			Debug.LogError("END Start");
		}
	}
	
	private void UpdateHidePos(){
		// Custom keeps the inspector offset as it is.
		if(myDirection == AnimDirection.custom){
			return;
		}
		hideOrDeltaPos.x = 0;
		hideOrDeltaPos.y = 0;
		switch(myDirection){
		case AnimDirection.up:
			// The offset is half the canvas plus half the rect, each padded by zakladka. With
			// canvas height 1000, rect height 200 and zakladka 0.01: 510 + 102 = 612. A rect
			// resting at the canvas centre then has its lower edge 12 units above the top edge.
			hideOrDeltaPos.y = canvasRect.rect.height*(0.5f+ zakladka) + trans.rect.height*(0.5f + zakladka);
			break;
		case AnimDirection.down:
			hideOrDeltaPos.y = -(canvasRect.rect.height*(0.5f + zakladka) + trans.rect.height*(0.5f + zakladka));
			break;
		case AnimDirection.left:
			hideOrDeltaPos.x = -(canvasRect.rect.width*(0.5f + zakladka) + trans.rect.width*(0.5f + zakladka));
			break;
		case AnimDirection.right:
			hideOrDeltaPos.x = canvasRect.rect.width*(0.5f + zakladka) + trans.rect.width*(0.5f + zakladka);
			break;
		}
		hidePos = showPosLocal + (Vector3)hideOrDeltaPos;
			
		hidePosLocal = hidePos;
	}
	
	public void HideImmediately(){
		if(DEBUG){
			Debug.LogError("GuiAnim: HideImmediately() >>>> name = "+name);
		}
		// Hide below also does this; the rect then snaps instead of sliding.
		if(myButton && !dontChangeButton){
			myButton.interactable = false;
		}
		Hide();
		// Hide leaves the component enabled; if the object stays active, Update finds it already
		// in place on its next frame and disables itself.
		trans.localPosition = hidePosLocal;
		
		if(disableObjectOnHide){
			gameObject.SetActive(false);
		}
		
		if(relatedImageAnims != null){
			for(int a=0; a<relatedImageAnims.Length; a++){
				relatedImageAnims[a].Hide();
			}
		}
		if(relatedGameObjects != null){
			for(int a=0; a<relatedGameObjects.Length; a++){
				relatedGameObjects[a].SetActive(false);
			}
		}
	}
	
	public void SetShowPosition(Vector3 pos){
		// Before Awake this is ignored, because Awake reads the resting position from the
		// transform.
		if(awaked){
			showPosLocal = pos;
		}
	}
	
	public void EditPositions(Vector3 del){
		if(DEBUG){
			Debug.LogError("GuiAnim: EditPositions() >>>> name = "+name);
		}
		if(awaked){
			showPosLocal += del;
			hidePosLocal += del;
		}
		// The transform moves too, so a slide in progress keeps the same path relative to both
		// endpoints.
		transform.Translate(del);
	}
	
	public void EditHideDeltaPosition(Vector2 del){
		if(DEBUG){
			Debug.LogError("GuiAnim: EditHideDeltaPosition() >>>> name = "+name);
		}
		this.hideOrDeltaPos += del;
		// For non-custom directions the next UpdateHidePos (in Hide or the first Show) overwrites
		// this change.
		hidePosLocal += (Vector3)del;
	}

	public void Show(System.Action onComplete = null){
		if(! awaked){
			this.Awake();
		}
		if(DEBUG){
			Debug.LogError("GuiAnim: Show(); show = "+show+" >>>> name = "+name+", gameObject.activeSelf = "+gameObject.activeSelf + ", gameObject.activeInHierarchy = " + gameObject.activeInHierarchy);
		}
		if(fixFirstShow){
			fixFirstShow = false;
			UpdateHidePos();

			show = false;
			trans.localPosition = hidePos;
		}
		if(show){
			return;
		}
		if(myButton && !dontChangeButton){
			// The button stays locked during the slide; Update unlocks it on arrival.
			myButton.interactable = false;
		}
		tmpTime = Time.realtimeSinceStartup;
		show = true;
		enabled = true;
		if(disableObjectOnHide){
			gameObject.SetActive(true);
		}
		
		if(relatedImageAnims != null){
			for(int a=0; a<relatedImageAnims.Length; a++){
				relatedImageAnims[a].Show();
			}
		}
		if(relatedGameObjects != null){
			for(int a=0; a<relatedGameObjects.Length; a++){
				relatedGameObjects[a].SetActive(true);
			}
		}
		if(onComplete != null){
			// Runs right away, before the slide has finished.
			onComplete();
		}
		if(DEBUG){
			Debug.LogError("GuiAnim: Show() END; gameObject.activeSelf = "+gameObject.activeSelf+". this.enabled = "+this.enabled);
		}
	}
	
	public void ShowImmediately () {
		if(! awaked){
			this.Awake();
		}
		if(DEBUG){
			Debug.LogError("GuiAnim: ShowWithoutAnim() >>>> name = "+name);
		}
		if(myButton && !dontChangeButton){
			myButton.interactable = true;
		}
		show = true;

		trans.localPosition = showPosLocal;
		if(disableObjectOnHide){
			gameObject.SetActive(true);
		}
		
		if(relatedImageAnims != null){
			for(int a=0; a<relatedImageAnims.Length; a++){
				relatedImageAnims[a].Show();
			}
		}
		if(relatedGameObjects != null){
			for(int a=0; a<relatedGameObjects.Length; a++){
				relatedGameObjects[a].SetActive(true);
			}
		}
	}
	
	public void Hide(System.Action onComplete = null){
		if(! awaked){
			this.Awake();
		}
		if(relatedImageAnims != null){
			for(int a=0; a<relatedImageAnims.Length; a++){
				relatedImageAnims[a].Hide();
			}
		}
		if(relatedGameObjects != null){
			for(int a=0; a<relatedGameObjects.Length; a++){
				relatedGameObjects[a].SetActive(false);
			}
		}
		
		if(myButton && !dontChangeButton){
			myButton.interactable = false;
		}
		// The hide position is recomputed on each Hide, so it follows changes in canvas or rect
		// size.
		UpdateHidePos();
		if(DEBUG){
			Debug.LogError("GuiAnim: Hide() >>>> name = "+name);
		}
		tmpTime = Time.realtimeSinceStartup;
		show = false;
		enabled = true;
		if(onComplete != null){
			onComplete();
		}
	}
	
	void Update(){
		// Lerp's t is clamped to 1, so at speed 0.5 any slide ends no later than 2 seconds after
		// the call. By then t = 2 × 0.5 = 1 and the rect lands on the target.
		deltaTime = (Time.realtimeSinceStartup - tmpTime);
		
		if(show){
			// Within 0.03 units the rect snaps to the target; this keeps the eased motion from
			// running on without end.
			if(Vector3.Distance(trans.localPosition, showPosLocal) > 0.03f){
				trans.localPosition = Vector3.Lerp(trans.localPosition, showPosLocal, deltaTime*speed);
			}else{
				trans.localPosition = showPosLocal;
				enabled = false;
				if(myButton && !dontChangeButton){
					myButton.interactable = true;
				}
				if(DEBUG){
					Debug.LogError("1 this.enabled = false; trans.localPosition = "+trans.localPosition+" >>>> name = "+name);
				}
			}
		}else{
			if(Vector3.Distance(trans.localPosition, hidePosLocal) > 0.03f){
				trans.localPosition = Vector3.Lerp(trans.localPosition, hidePosLocal, deltaTime*speed);
			}else{
				trans.localPosition = hidePosLocal;
				enabled = false;
				if(DEBUG){
					Debug.LogError("2 this.enabled = false; trans.localPosition = "+trans.localPosition+", showPosLocal = "+showPosLocal+" >>>> name = "+name);
				}
				if(disableObjectOnHide){
					gameObject.SetActive(false);
				}
			}
		}
	}
	#endregion
}
