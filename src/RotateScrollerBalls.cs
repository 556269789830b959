/*
 * Spins whichever child the sibling Scroller targets and eases the previously targeted child back
 * to defaultRotation. A coroutine polls the Scroller every frame to update the indices, Update
 * applies the rotations, and dontRotateFirst leaves child 0 untouched in both roles.
 */
using UnityEngine;
using System.Collections;

public class RotateScrollerBalls : MonoBehaviour {

	#region Layout 

	public Vector3 rotationSpeed = new Vector3(4, 2.5f, 0.66f);
	public float lerpRotationFactor = 1;

	public Vector3 defaultRotation;
	public bool dontRotateFirst;

	#endregion

	#region Variables

	private Transform[] items;

	private int selectedBall;
	private int prevSelectedBall;

	private Vector3 selectedRotationSpeed;
	private Vector3 vZero;

	private Quaternion defaultLocalRotation;

	private Scroller scroller;

	#endregion

	#region Core

	private void Awake() {

		scroller = GetComponent<Scroller>();
		scroller.Initialize();

		var tr = transform;

		items = new Transform[tr.childCount];

		for(int i = 0; i < items.Length; i++)
			items[i] = tr.GetChild(i);

		selectedBall = 0;
		// -1 means there is no earlier selection, so Update skips the ease-back until the first
		// change.
		prevSelectedBall = -1;
		vZero = Vector3.zero;
		defaultLocalRotation = Quaternion.Euler(defaultRotation);
	}

	#endregion

	#region Logic

	private void HandleItemSelected(int index)
	{
		if(index != selectedBall)
		{
			prevSelectedBall = selectedBall;

			selectedBall = index;

            // The newly selected ball starts at zero speed and accelerates toward rotationSpeed.
            selectedRotationSpeed = vZero;
		}
	}

	void OnEnable()
	{
		// Stopping first keeps a re-enable from running two copies of the polling loop.
		StopCoroutine("UpdateTargetIndex");
		StartCoroutine("UpdateTargetIndex");
	}

	IEnumerator UpdateTargetIndex()
	{
        do{
			yield return null;
			HandleItemSelected(scroller.GetSceneTargetIndex());
		}while(gameObject.activeSelf);
	}

	private void Update()
	{
		if(prevSelectedBall != -1)
		{
			if(!(dontRotateFirst && prevSelectedBall == 0))
			{
                items[prevSelectedBall].localRotation = Quaternion.Lerp(items[prevSelectedBall].localRotation, defaultLocalRotation, Time.deltaTime * lerpRotationFactor);
			}
		}
		if(!(dontRotateFirst && selectedBall == 0))
        {
			items[selectedBall].Rotate(selectedRotationSpeed * Time.deltaTime, Space.Self);

            // Each frame this closes deltaTime × lerpRotationFactor of the gap; at 60 fps with
            // factor 1 that is about 1/60.
            selectedRotationSpeed = Vector3.Lerp(selectedRotationSpeed, rotationSpeed, Time.deltaTime * lerpRotationFactor);
		}
    }



	#endregion

}
