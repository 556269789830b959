/*
 * Scene prop that waits for a numbered step event, then plays its Animation, slides along
 * moveVector and can fade its shared material toward targetColor. Start registers it with
 * SceneElementsEventsController and disables the component, so Update runs only after StartAnim.
 * After firing once it unhandles itself, and it is deactivated when it drops below y -50 or goes
 * out of view.
 */
using UnityEngine;

[SelectionBase]
public class SceneAnimationElement : SceneElementBase
{
	#region Layout

	public int sctivateOnStepNo;
	public float speed;
	public Vector3 moveVector;
	public bool changeColor;
	public Color targetColor;
	#endregion

	#region Variables

	private Color color0;

	private Animation anim;

	private Transform trans;
	private Vector3 scale1;

	private Material mat;

	private float startAnimTime;
	private float factor;
	private float positionDisableTrigger = -50;

	#endregion

	#region Core

	void ApplyColorChanges()
	{
		mat.color = GameColorManager.Instance.currentLevelColorsDescription.levelSceneElementMainColor;
	}

	private void Start()
	{
		if(changeColor)
			GameColorManager.Instance.OnColorChanged += ApplyColorChanges;

		trans = transform;
		scale1 = trans.localScale;

		anim = trans.GetComponent<Animation>();

		if(changeColor)
		{
			for(int i = 0; i < trans.childCount; i++)
			{
				// Every child renders with the first child's material instance, so one colour
				// change tints all of them.
				if(i == 0)
					mat = trans.GetChild(i).GetComponent<Renderer>().material;
				else
					trans.GetChild(i).GetComponent<Renderer>().material = mat;
			}
			color0 = mat.color;
		}

		// Without a GameTimer, registration is delayed by one second.
		if(GameTimer.Instance == null)
			Invoke("Handle", 1);
		else
			Handle();

		factor = 0;

		enabled = false;
	}

	public override void DisableOnInvisible()
	{
		gameObject.SetActive(false);
	}

    public override void Handle()
    {
		unhandled = false;
		SceneElementsEventsController.Instance.AddElement(this);
    }

    public override void Unhandle()
	{
        	GameColorManager.Instance.OnColorChanged -= ApplyColorChanges;
		unhandled = true;
		disableAfterBecameInvisible = true;
	}

    public override void HandleOnStep(int stepNo)
    {
		if(unhandled)
			return;

        if(sctivateOnStepNo == stepNo)
		{
            StartAnim();
			// Unhandling after the start makes later steps return early and lets OnBecameInvisible
			// deactivate the object.
			Unhandle();
        }
    }

	private void StartAnim()
	{
		factor = 0;
		startAnimTime = Time.time;
		anim.Play();
		enabled = true;

	}

	private void Update()
	{
		if(changeColor && factor < 1)
		{
			// Aims past 1 so that factor actually exceeds 1 and the fade stops; lerping toward
			// exactly 1 would only approach it.
			factor = Mathf.Lerp(factor, 1.01f, speed * Time.deltaTime);
			mat.color = Color.Lerp(color0, targetColor, factor);
		}
		trans.Translate(moveVector * Time.deltaTime, Space.World);

		if(trans.position.y < positionDisableTrigger)
			gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		// The implicit Unity null check skips unsubscribing when the colour manager is already
		// gone.
		if(GameColorManager.Instance)
			GameColorManager.Instance.OnColorChanged -= ApplyColorChanges;
	}

    private void OnBecameInvisible()
    {
		if(disableAfterBecameInvisible)
			gameObject.SetActive(false);	
    }

    #endregion
}
