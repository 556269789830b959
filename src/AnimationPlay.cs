/*
 * Controls a legacy Animation's clip named "Anim". Start applies a custom speed and can deactivate
 * the object, and each public method reactivates it before playing or posing the clip.
 */
using UnityEngine;

public class AnimationPlay : MonoBehaviour
{
    Animation anim;
    AnimationState animState;
    public float animationSpeed = 1f;
    public bool disableGameobjectAtStart = false;
    void Start()
    {
        anim = GetComponent<Animation>();
        animState = anim["Anim"];
        if (animationSpeed != 1f)
        {
            animState.speed = animationSpeed;
        }
        if (disableGameobjectAtStart)
        {
            gameObject.SetActive(false);
        }
    }
    public void Play()
    {
        if (disableGameobjectAtStart)
        {
            gameObject.SetActive(true);
        }
        anim.Play();
    }
	
	public void SetCursorToTime(float time)
	{
        if (disableGameobjectAtStart)
        {
            gameObject.SetActive(true);
        }
        animState.time = time;
        anim.Play();
        // Sample applies the pose at the set time immediately, and the following Stop leaves the
        // object frozen there instead of playing on.
        anim.Sample();
        anim.Stop();
	}

    public void PlayFromTime(float time)
    {
        if (disableGameobjectAtStart)
        {
            gameObject.SetActive(true);
        }
        animState.time = time;
        anim.Play();
        anim.Sample();
    }
}
