/*
 * Sets the Z angle from angleZ each frame and replays the curve every curveDuration seconds: at
 * time 4 with a duration of 1.5 it samples 1.0.
 */
using UnityEngine;

public class RotateRestartButton : MonoBehaviour
{
	#region Layout

	public AnimationCurve angleZ;
	public float curveDuration = 1.5f;
	
	#endregion
	
	#region Variables

	private Transform trans;

	#endregion

	#region Core
	
	private void Start() 
	{
		trans = transform;
	}
	
	private void Update() 
	{
		trans.localRotation = Quaternion.Euler(0, 0, angleZ.Evaluate(Time.time % curveDuration));
	}
	
	#endregion
}
