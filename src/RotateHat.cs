/*
 * Rocks the object back and forth around its starting rotation, easing along rotateCurve, and on
 * Jump() lifts it along jumpCurve for a fixed time before returning it to its resting position.
 */
using UnityEngine;

public class RotateHat : MonoBehaviour
{
	#region Layout

	public float speed = 2;
	public AnimationCurve rotateCurve;

	public AnimationCurve jumpCurve;

	#endregion

	#region Variables

	private Transform trans;

	/// <summary>
	/// Set as an offset in the Inspector; after Start it holds the start rotation plus that offset,
	/// while rotation1 holds the start minus it.
	/// </summary>
	public Vector3 rotation0;
	private Vector3 rotation1;
	private Vector3 targetRotation;
	private float factor;
	private float jumpLengthTime = .6f;

	private bool jump;
	private float jumpFactor;

	private Vector3 defaultPos;
	private Vector3 currentPos;

	#endregion

	// ===========================================================
	// Methods
	// ===========================================================

	#region Core

	private void Start ()
	{
		trans = transform;
		targetRotation = trans.localRotation.eulerAngles;
		rotation1 = targetRotation - rotation0;
		rotation0 = targetRotation + rotation0;
		// The sweep starts halfway through its 0..1 range.
		factor = .5f;
		defaultPos = trans.localPosition;
		currentPos = defaultPos;
	}

	// Update is called once per frame
	private void Update()
	{
		factor += Time.deltaTime * speed;
		if(factor >= 1 || factor <= 0)
		{
			speed = -speed;
			// On passing an end, the direction flips and two steps are taken back: with speed 2
			// and a delta of .01, 0.99 becomes 1.01, then 0.97.
			factor += Time.deltaTime * speed;
			factor += Time.deltaTime * speed;
        }

		targetRotation = Vector3.Lerp(rotation0, rotation1, rotateCurve.Evaluate(factor));

		trans.localRotation = Quaternion.Euler(targetRotation);

		if(jump)
		{
			jumpFactor += Time.deltaTime;
			currentPos.y = defaultPos.y + jumpCurve.Evaluate(jumpFactor);
			trans.localPosition = currentPos;
			// After jumpLengthTime seconds the jump ends and the resting position is restored
			// exactly.
			if(jumpFactor >= jumpLengthTime)
			{
				jump = false;
				currentPos = defaultPos;
				trans.localPosition = currentPos;
			}
		}
		
	}

    #endregion

	#region Logic

	public void Jump()
	{
		// Calling this again mid-jump restarts the curve from zero.
		jump = true;
		jumpFactor = 0;
	}

    #endregion
}
