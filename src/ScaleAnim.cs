/*
 * Scales the object between its starting scale and zero, either animated through Update or set at
 * once, using the real-time clock so it also runs while time is scaled down. The component enables
 * itself only while animating, and if chosen it deactivates the GameObject when hidden.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour {

	public float speed = .5f;

	private float tmpTime;

	public bool hideImmediatelyAtAwake;
	public bool disableObjectOnHide;

	public bool show;

	public float	zakladka	= .01f;	

	private float deltaTime;

	private Vector3 showScale;
	private Vector3 hideScale;
	
	private bool awaked; 
	public bool	 debug;

	void Awake () 
	{
		// Show, Hide and the others call this directly when Unity has not yet run it, so the guard
		// keeps the captured scale from being taken twice.
		if (awaked)
			return;

		awaked = true;

		showScale = transform.localScale;
		hideScale = Vector3.zero;

		if(hideImmediatelyAtAwake)
		{
			transform.localScale = hideScale;

			enabled = false;
			if(disableObjectOnHide)
				gameObject.SetActive(false);
		}

		// Update stays off until Show or Hide enables it.
		enabled = false;
	}

	public void SetScale(Vector3 newShowScale)
	{
		showScale = newShowScale;
		if(show)
			transform.localScale = showScale;
		else
			transform.localScale = hideScale;
	}

	public void Show () 
	{
		if(debug)
			UnityEngine.Debug.LogError("Show() > > > " + name + " ; awaked = " + awaked + ", show = " + show);
			
		if(!awaked)
			Awake();

        tmpTime = Time.realtimeSinceStartup;
		show = true;
		enabled = true;
		if(disableObjectOnHide)
			gameObject.SetActive(true);
	}

	public void ShowWithoutAnim()
	{
		if(!awaked)
			Awake();

		show = true;

		transform.localScale = showScale;

		if(disableObjectOnHide)
			gameObject.SetActive(true);
	}

	public void Hide () 
	{
		if(!awaked)
			Awake();
		tmpTime = Time.realtimeSinceStartup;
		show = false;
		enabled = true;
	}

	public void HideImmediately()
	{
		if(!awaked)
			Awake();

		show = false;

		transform.localScale = hideScale;

		enabled = false;
		if(disableObjectOnHide)
			gameObject.SetActive(false);
	}
	
	void Update()
	{
        // Seconds since the last Show or Hide. The Lerp factor grows with it, so each frame closes
        // more of the gap: with speed .5, after 1 second each frame covers half the remaining
        // distance.
        deltaTime = Time.realtimeSinceStartup - tmpTime;
		if(show)
		{
            // Only the x axis is checked; within 0.03 the scale snaps to its target and updating
            // stops.
            if (Mathf.Abs(showScale.x - transform.localScale.x) > 0.03f)
			{
                transform.localScale = Vector3.Lerp(transform.localScale, showScale, deltaTime * speed);
			}
			else
			{
				transform.localScale = showScale;
				enabled = false;
			}
		}
		else
		{			
            if (Mathf.Abs(hideScale.x - transform.localScale.x) > 0.03f)
			{
                transform.localScale = Vector3.Lerp(transform.localScale, hideScale, deltaTime * speed); 
			}
			else
			{
				transform.localScale = hideScale;
				enabled = false;
				if(disableObjectOnHide)
					gameObject.SetActive(false);
			}
		}
	}
}
