/*
 * Shows a barrier that ends the game with an explosion when something enters its trigger, or
 * shrinks away. Init caches the transform and collider and must run before HideBarrierAnim, which
 * disables the collider and shrinks it to zero.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class BrickBarrier : MonoBehaviour {

	private Transform trans;
	private Vector3 s0, s1;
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
        trans = transform;
        s0 = new Vector3(0, 0, 0);
        s1 = new Vector3(1, 1, 1);
        trans.localScale = s1;
        col = GetComponent<Collider>();
        col.enabled = true;
        isActive = true;
    }

	
	public void HideBarrierAnim()
    {
        isActive = false;
        col.enabled = false;

        StartCoroutine("HideBarrierAnimCor");
    }

    private IEnumerator HideBarrierAnimCor()
    {
        float factor = 0f;
        float speed = 8f;

        do
        {
            // At speed 8 the scale reaches zero after about 0.125 seconds; Lerp clamps factor
            // above one, so the last frame lands exactly on zero.
            factor += Time.deltaTime * speed;
            trans.localScale = Vector3.Lerp(s1, s0, factor);
            yield return 0;
        }
        while (factor < 1f);
    }
	
	
	
	void OnTriggerEnter(Collider c)
    {
        // Turning the collider off stops further trigger entries from calling GameOver again.
        col.enabled = false;
        GameManager.Instance.GameOver(GameManager.GameOverType.explosion);
	}
}
