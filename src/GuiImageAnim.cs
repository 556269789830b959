/*
 * Fades a UI Image in and out by animating its alpha, and turns its Button's interactivity on and
 * off with it. The fade runs between the colour the image had at Awake and that same colour with
 * zero alpha. Show and Hide record a start time and enable the component, so Update lerps toward
 * the target and then disables itself. ShowWithoutAnim and HideImmediately set the final state at
 * once.
 */
using UnityEngine;

public class GuiImageAnim : MonoBehaviour {
		
		public float speed = 0.5f; 
	public float zakladka = 0.01f; // o tyle musi zniknać poza ekranem
	
		public bool hideImmediatelyAtAwake = false;
		
		public bool disableObjectOnHide = false;

	public bool show = false;	

	private float tmpTime;
	private float deltaTime;
	
	private UnityEngine.UI.Image image;
	private UnityEngine.UI.Button button;
	
	private Color showColor;
	private Color hideColor;
	
    private bool awaked = false;
	
	public bool debug = false;

	#region UNITY

	/// <summary>
	/// The awaked guard lets the public methods run this early, for instance before Unity has
	/// called it, without repeating setup. It ends by disabling the component, so Update only runs
	/// after Show or Hide.
	/// </summary>
	void Awake(){
		if(awaked){
			return;
		}

		image = GetComponent<UnityEngine.UI.Image>();
		button = GetComponent<UnityEngine.UI.Button>();
		awaked = true;
		
		showColor = image.color;
		// hideColor keeps the RGB of showColor, so a fade changes only alpha unless SetColor has
		// changed the RGB.
		hideColor = showColor;
		hideColor.a = 0;
		
		if(hideImmediatelyAtAwake){
			image.color = hideColor;
			
			if(button){
				button.interactable = false;
			}	
			
			this.enabled = false;
			
			if(disableObjectOnHide){
				gameObject.SetActive(false);
			}
			image.enabled = false;
		}
		
		this.enabled = false;
	}
	
	public void SetColor(Color newShowColor){
		if(! awaked){
			this.Awake();
		}
		showColor = newShowColor;
		hideColor = showColor;
		hideColor.a = 0;
		
		if(show){
			image.color = showColor;
		}else{
			image.color = hideColor;
		}
	}
	
	public void Show(){
		if(debug){
			Debug.LogError("Show() ::: "+name+" ; awaked = "+awaked+", show = "+show);
		}
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = true;
		}
		// Update measures elapsed real time from here, so the fade ignores Time.timeScale.
		tmpTime = Time.realtimeSinceStartup;
		show = true;
		
		this.enabled = true;
		image.enabled = true;
		if(disableObjectOnHide){
			gameObject.SetActive(true);
		}
	}
	
	public void ShowWithoutAnim(){
		if(debug){
			Debug.LogError("ShowWithoutAnim() ::: "+name+" ; awaked = "+awaked+", show = "+show);
		}
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = true;
		}
		show = true;
		image.color = showColor;

		image.enabled = true;
		if(disableObjectOnHide){
			gameObject.SetActive(true);
		}

	}
	
	public void Hide(){
		if(debug){
			Debug.LogError("Hide() ::: "+name+" ; awaked = "+awaked+", show = "+show);
		}
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = false;
		}
		tmpTime = Time.realtimeSinceStartup;
		show = false;
		
		// The image stays enabled here so the fade-out is visible; Update disables it once the
		// fade finishes.
		this.enabled = true;
	}
	
	public void HideImmediately(){
		if(debug){
			Debug.LogError("HideImmediately() ::: "+name+" ; awaked = "+awaked+", show = "+show);
		}
		if(! awaked){
			this.Awake();
		}
		if(button){
			button.interactable = false;
		}
		show = false;
		image.color = hideColor;
		
		image.enabled = false;
		this.enabled = false;
		if(disableObjectOnHide){
			gameObject.SetActive(false);
		}
	}

	void Update(){
		// This is time since Show or Hide, not since the last frame, so the lerp factor keeps
		// growing. With speed 0.5 it reaches 1 after 2 seconds, and Color.Lerp then returns the
		// target exactly.
		deltaTime = (Time.realtimeSinceStartup - tmpTime);
		
		if(debug){
			Debug.LogError("show = "+show+", image.color.a = "+image.color.a);
		}
		
		if(show){
			// Once alpha is within 0.03 of the target, the colour snaps to it and the component
			// switches itself off.
			if(Mathf.Abs(showColor.a - image.color.a) > 0.03f){
				image.color = Color.Lerp(image.color, showColor, deltaTime*speed);
			}else{
				image.color = showColor;
				if(button){
					button.interactable = true;
				}
				this.enabled = false;
			}
		}else{
			if(Mathf.Abs(hideColor.a - image.color.a) > 0.03f){
				image.color = Color.Lerp(image.color, hideColor, deltaTime*speed);
			}else{
				image.color = hideColor;
				image.enabled = false;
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
