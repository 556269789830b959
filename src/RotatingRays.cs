/*
 * Spins two groups of ray sprites at separate rates and lets their color be read or set as one;
 * the sprite list is built once, on Awake or on first color access.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotatingRays : MonoBehaviour {

	public int rpmA = 60;
	public int rpmB = 40;

	[SerializeField] private GameObject rayParentA;
	[SerializeField] private GameObject rayParentB;

	private List<SpriteRenderer> raySprites;
	private bool initialized; 

	public Color Color
	{
		get
		{
			if(raySprites == null)
				Initialize();
			// Reads the color of the first sprite found, and sprites under rayParentA come before
			// those under rayParentB.
			return raySprites[0].color;
		}
		set
		{
            if (raySprites == null)
                Initialize();
            for (int i = 0; i < raySprites.Count; i++)
				raySprites[i].color = value;
		}
	}


	private void Initialize()
	{
		if(initialized)
			return;
		initialized = true;
		raySprites = new List<SpriteRenderer>();
		raySprites.AddRange(rayParentA.GetComponentsInChildren<SpriteRenderer>());
		raySprites.AddRange(rayParentB.GetComponentsInChildren<SpriteRenderer>());
	}

	private void Awake() {
		Initialize();
		
	}


	public void Show()
	{
		if(gameObject.activeSelf)
			return;
		gameObject.SetActive(true);
		transform.localScale = Vector3.one;
	}

	public void Hide()
	{
		if(!gameObject.activeSelf)
			return;
		// Deactivation waits 0.3 seconds, while Show acts at once.
		LeanTween.delayedCall(.3f, ()=>
            {
			transform.localScale = Vector3.one;
			gameObject.SetActive(false);
		});
	}

	private void Update() {

		// Multiplying revolutions per minute by 6 gives degrees per second: 60 rpm turns 360
		// degrees each second.
		rayParentA.transform.Rotate(0, 0, Time.deltaTime * rpmA * 6);
		rayParentB.transform.Rotate(0, 0, Time.deltaTime * rpmB * 6);
	}


}
