/*
 * Spins the object continuously by rotationSpeed degrees per second on each axis, in local or
 * world space.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
	#region Layout

	public Vector3 rotationSpeed;
	public Space rotationSpace = Space.Self;

	#endregion

	#region Variables

	private Transform trans;

	#endregion

	// ===========================================================
	// Methods
	// ===========================================================

	#region Core

	private void Start() 
	{
		trans = transform;
	}
	
	private void Update() 
	{
		// Scaling by frame time keeps the spin rate independent of frame rate.
		trans.Rotate(rotationSpeed * Time.deltaTime, rotationSpace);
	}

	#endregion
}
