/*
 * Slides the object toward targetPosition at a speed scaled by GameTimer's playerSpeed. It starts
 * disabled, AnimStart turns movement on, and reaching the target turns it off.
 */
using UnityEngine;

public class MoveTowardObject : MonoBehaviour
{
	public Vector3 targetPosition;

	Transform trans;

	public float speedMultiply = 1;
	


	public void AnimStart ()
	{
		enabled = true;
	}
	
	void Start () {
		trans =transform;

		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

		trans.position = Vector3.MoveTowards (trans.position, targetPosition, Time.deltaTime*GameTimer.Instance.playerSpeed*speedMultiply);
	
		if (trans.position == targetPosition) {
			enabled = false;
		}
	}
}
