/*
 * Floating text label that rises at a fixed speed, fades out, then deactivates itself. Unscaled
 * time keeps it moving while timeScale is zero. Init must run before Show, which uses the cached
 * transform and TextMesh.
 */
using UnityEngine;

public class ParticlesText : MonoBehaviour
{
	Transform trans;
	TextMesh text;

	Color startColor;
	Color endColor;

	float factor;

	Vector3 translateSpeed = new Vector3 (0, 80, 0);
	float currentSpeed = 0.5f;

    public void Init()
	{
		text = GetComponent<TextMesh> ();
		trans = transform;
	}
	
	public void Show(Vector3 position, string msg, Color col)
	{
		gameObject.SetActive (true);
		trans.position = position;
		text.text = msg;
		text.color = col;
		factor = 0;


		startColor = col;
		endColor = col;
		endColor.a = 0;
	}
	
	public void Hide()
	{
		gameObject.SetActive (false);
	}


	void Update () {
		// factor grows by 0.5 per real second, so a label lasts about 2 seconds and fades during
		// its second half. At factor 0.75, for example, the lerp weight is 0.5, giving half the
		// starting alpha.
		factor += Time.unscaledDeltaTime * currentSpeed;
	
		if (factor >= 1) {
			Hide();
		} else if (factor > 0.5f) {
			text.color = Color.Lerp (startColor, endColor, (factor - 0.5f) * 2);
		}

		trans.Translate (translateSpeed * Time.unscaledDeltaTime);

	}
}
