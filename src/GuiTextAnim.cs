/*
 * Fades a UI Text in and out by moving its alpha between the colour it has at Awake and the same
 * colour at zero alpha. It uses the same timing as the rect slide. Show and Hide stamp the real
 * start time, set the target and enable the component, and Update eases the colour until the alpha
 * is within 0.03. The text component is switched on when showing and off once it is fully hidden.
 * The button becomes interactable at the start of Show, not at the end.
 */
using UnityEngine;

public class GuiTextAnim : MonoBehaviour, IShowable {
		
		public float speed = 0.5f; 
	public float zakladka = 0.01f; // o tyle musi zniknać poza ekranem
	
		public bool hideImmediatelyAtAwake = false;
		
		public bool disableObjectOnHide = false;

	public bool show = false;	

	private float tmpTime;
	private float deltaTime;
	
	private UnityEngine.UI.Text text;
	private UnityEngine.UI.Button button;
	
	private Color showColor;
	private Color hideColor;
	
    private bool awaked = false;
	
	public bool debug = false;

	#region UNITY

	void Awake(){
		if(awaked){
			return;
		}

		text = GetComponent<UnityEngine.UI.Text>();
		button = GetComponent<UnityEngine.UI.Button>();
		awaked = true;
		
		// The colour the text has at Awake is the one shown; SetColor replaces it.
		showColor = text.color;
		hideColor = showColor;
		hideColor.a = 0;
		
		if(hideImmediatelyAtAwake){
			text.color = hideColor;
			
			if(button){
				button.interactable = false;
			}	
			
			this.enabled = false;
			
			if(disableObjectOnHide){
				gameObject.SetActive(false);
			}
			text.enabled = false;
		}
		
		// Only Show and Hide turn the fade on, so Update never runs straight after Awake.
		this.enabled = false;
	}
	
	public void SetColor(Color newShowColor){
		if(! awaked){
			this.Awake();
		}
		showColor = newShowColor;
		hideColor = showColor;
		hideColor.a = 0;
		
		// The new colour takes effect at once without a fade. The show flag picks the visible or
		// transparent version.
		if(show){
			text.color = showColor;
		}else{
			text.color = hideColor;
		}
	}
	
	public void Show(System.Action onComplete = null){
		if(debug){
			Debug.LogError("Show() > > > "+name+" ; awaked = "+awaked+", show = "+show);
		}
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = true;
		}
		tmpTime = Time.realtimeSinceStartup;
		show = true;
		
		this.enabled = true;
		// The text has to be turned back on here because a finished hide switches it off.
		text.enabled = true;
		if(disableObjectOnHide){
			gameObject.SetActive(true);
		}
		
		if(onComplete != null){
			onComplete();
		}
	}
	
	public void ShowImmediately(){
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = true;
		}
		show = true;
		text.color = showColor;

		text.enabled = true;
		if(disableObjectOnHide){
			gameObject.SetActive(true);
		}

	}
	
	public void Hide(System.Action onComplete = null){
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = false;
		}
		tmpTime = Time.realtimeSinceStartup;
		show = false;
		
		this.enabled = true;
		if(onComplete != null){
			onComplete();
		}
	}
	
	public void HideImmediately(){
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = false;
		}
		show = false;
		text.color = hideColor;
		
		text.enabled = false;
		// Disabled so that Update does not run; nothing is left to fade.
		this.enabled = false;
		if(disableObjectOnHide){
			gameObject.SetActive(false);
		}
	}

	void Update(){
		deltaTime = (Time.realtimeSinceStartup - tmpTime);
		
		if(debug){
			Debug.LogError("show = "+show+", image.color.a = "+text.color.a);
		}
		
		if(show){
			// Only alpha is compared, because the show and hide colours differ only in alpha.
			if(Mathf.Abs(showColor.a - text.color.a) > 0.03f){
				// As in the rect slide, t grows with the time since the call and is clamped at 1.
				// At speed 0.5 the fade ends within 2 seconds.
				text.color = Color.Lerp(text.color, showColor, deltaTime*speed);
			}else{
				text.color = showColor;
				if(button){
					button.interactable = true;
				}
				this.enabled = false;
			}
		}else{
			if(Mathf.Abs(hideColor.a - text.color.a) > 0.03f){
				text.color = Color.Lerp(text.color, hideColor, deltaTime*speed);
			}else{
				text.color = hideColor;
				text.enabled = false;
				if(button){
					button.interactable = false;
				}
				this.enabled = false;
				if(disableObjectOnHide){
					gameObject.SetActive(false);
				}
			}
		}
	}
	#endregion
	
}
