/*
 * Obstacle that ends the game on contact: Init caches and enables the collider, and must run
 * before Hide or any trigger, since only Init assigns col. Hide disables the collider, and a
 * trigger hit disables it and reports a jumpFalling game over.
 */
using UnityEngine;
using Holoville.HOTween;

public class BrickToJumpOver : MonoBehaviour {

	private Collider col;

    public bool isActive;

    public void SetInactive()
    {
        gameObject.SetActive(false);
    }

    public void SetActive(Vector3 pos, Vector3 brickCenter)
    {
        isActive = true;

        gameObject.SetActive(true);
    }
	
	public void Init() 
    {
        col = GetComponent<Collider>();
        col.enabled = true;
        isActive = true;
    }

    public void Hide()
    {
        isActive = false;
        col.enabled = false;
	}
	
	void OnTriggerEnter(Collider c)
    {
        col.enabled = false;
        GameManager.Instance.GameOver(GameManager.GameOverType.jumpFalling);
	}

}
