/*
 * Blinks a hand between two sprite groups. Start hides every sprite and deactivates the object.
 * Animatuj loops forever, showing mySprites1, then mySprites0, each for blinkInterval seconds.
 */
using UnityEngine;
using System.Collections;

public class HandAnimTutorial : MonoBehaviour {

	public SpriteRenderer[] mySprites0;
	public SpriteRenderer[] mySprites1;
	
	public float blinkInterval = 0.22f;
	
	void Start () {
		foreach(var a in mySprites0){
			a.enabled = false;
		}
		foreach(var a in mySprites1){
			a.enabled = false;
		}

		gameObject.SetActive(false);
	}
	
	IEnumerator Animatuj(){
		while(true){
			foreach(var a in mySprites0){
				a.enabled = false;
			}
			foreach(var a in mySprites1){
				a.enabled = true;
			}
			
			// WaitForSeconds uses scaled time, so the blinking stops while Time.timeScale is zero.
			yield return new WaitForSeconds(blinkInterval);

			foreach(var a in mySprites0){
				a.enabled = true;
			}
			foreach(var a in mySprites1){
				a.enabled = false;
			}
			
			yield return new WaitForSeconds(blinkInterval);
		}
	}
}
