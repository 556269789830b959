/*
 * Drives a UI Text's color and scale. SetText, SetFrame and SetColor apply values at once.
 * ShowAnim stores from/to values and runs AnimCor, which holds the first frame and then eases
 * toward the target each frame. An optional GuiImageAnim is shown when the animation starts and
 * hidden once the hold ends or the object is disabled. Each public entry point calls Init while
 * initialized is false, so the references are set before use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AnimatedText : MonoBehaviour
{
	public GuiImageAnim relatedAnim;
	
    Text myText;
    public bool hideOnStart = true;
	
	Transform trans;
	Vector3 one;
	
	bool initialized;
	
    void Init()
    {
		one = Vector3.one;
		trans = transform;
		myText = GetComponent<Text>();
    }

    void Start()
    {
        if (!initialized)
        {
            Init();
        }
        
		if(hideOnStart)
        	Hide();
    }

    public void Hide()
    {
        if (!initialized)
        {
            Init();
        }

        myText.enabled = false;
    }

    public void SetFrame(Color toColor, float toScale)
    {
        if (!initialized)
        {
            Init();
        }

        myText.enabled = true;
        myText.color = toColor;
		trans.localScale = one * toScale;
    }

    public void SetText(string txt)
    {
        if (!initialized)
        {
            Init();
        }

        myText.enabled = true;
        myText.text = txt;
    }
	
	public void SetColor(Color c)
	{
        if (!initialized)
        {
            Init();
        }

        myText.color = c;
	}

	Color fromColor, toColor;
	Vector3 fromScale, toScale;
	float holdFirstFrameTime, speed;
    public void ShowAnim(Color _fromColor, Color _toColor, float _fromScale, float _toScale, float _holdFirstFrameTime, float _speed)
	{
        if (!initialized)
        {
            Init();
        }

        myText.enabled = true;
		
		fromColor = _fromColor;
		toColor = _toColor;
		fromScale = one * _fromScale;
		toScale = one * _toScale;
		speed = _speed;
		holdFirstFrameTime = _holdFirstFrameTime;
		// Stopping by name first makes a new ShowAnim restart the animation instead of running a
		// second AnimCor alongside it.
		StopCoroutine("AnimCor");
		StartCoroutine("AnimCor");
		
		if(relatedAnim)
			relatedAnim.Show();
	}

    void OnDisable()
    {
        if (!initialized)
        {
            Init();
        }

        StopCoroutine("AnimCor");
        Hide();
		if(relatedAnim)
			relatedAnim.Hide();
    }

    IEnumerator AnimCor()
    {
		myText.color = fromColor;
		trans.localScale = fromScale;
		
        yield return new WaitForSeconds(holdFirstFrameTime);
		
		if(relatedAnim)
			relatedAnim.Hide();
		
		float factor = 0f;
		
		do
		{
			// Easing toward 1.1 rather than 1 lets factor pass 1 in a finite number of frames. For
			// example, with speed 10 and a 0.02 s frame, t is 0.2 and factor goes 0, 0.22, 0.396,
			// and so on. A speed of zero keeps factor at zero and the loop never exits.
			factor = Mathf.Lerp(factor, 1.1f, speed * Time.deltaTime);
			myText.color = Color.Lerp(fromColor, toColor, factor);
			trans.localScale = Vector3.Lerp(fromScale, toScale, factor);
			yield return 0;
		} while(factor < 1f);

        // A target that is almost fully transparent disables the text so it stops rendering.
        if (toColor.a < 0.01f)
        {
            myText.enabled = false;
        }
    }
}
