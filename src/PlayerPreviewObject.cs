/*
 * Shows a preview of one ball and one hat from the shop's items, which are created as children of
 * two parent transforms. A selected index activates only that preview. An animated ball change
 * shrinks the visible ball, swaps it and grows the new one.
 */
using UnityEngine;
using System.Collections;

public class PlayerPreviewObject : MonoBehaviour
{

    public GameObject PlaySprite;

    public Transform ballPreviewParent, hatPreviewParent;

    GameObject[] ballPreviews;
    GameObject[] hatPreviews;

	// Use this for initialization
	void Start ()
    {
        Shop.InstantiateCosmeticItems(ballPreviewParent, Shop.Instance.Balls);
        Shop.InstantiateCosmeticItems(hatPreviewParent, Shop.Instance.Hats);

    }

    /// <summary>
    /// Collects the preview children on first use and takes the first ball's scale as the full
    /// scale, so at least one ball preview must exist by then.
    /// </summary>
    void Init()
    {
        initialized = true;

        ballPreviews = new GameObject[ballPreviewParent.childCount];
        for (int i = 0; i < ballPreviews.Length; i++)
        {
            ballPreviews[i] = ballPreviewParent.GetChild(i).gameObject;
        }
        hatPreviews = new GameObject[hatPreviewParent.childCount];
        for (int i = 0; i < hatPreviews.Length; i++)
        {
            hatPreviews[i] = hatPreviewParent.GetChild(i).gameObject;
        }

        scale0 = Vector3.zero;
        scale1 = ballPreviews[0].transform.localScale;
    }

    Vector3 scale0, scale1;

    bool initialized;

    public void SetBallPreview(int index, bool anim = false)
    {
        if (!initialized)
        {
            Init();
        }

        // Coroutines cannot start on an inactive object, so an inactive preview switches instantly
        // instead. Stopping all coroutines cancels any animation still running.
        if (anim && gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine("AnimShowBall", index);
        }
        else
        {
            for (int i = 0; i < ballPreviews.Length; i++)
            {
                ballPreviews[i].SetActive(index == i);
            }
        }
    }

    public void SetHatPreview(int id)
    {
        if (!initialized)
        {
            Init();
        }
        for (int i = 0; i < hatPreviews.Length; i++)
        {
            hatPreviews[i].SetActive(id == i);
        }
    }

    /// <summary>
    /// Each half of the animation takes about 1/8 s of unscaled time, so it also runs while time is
    /// paused. The old preview gets its full scale back after being hidden, which keeps it correct
    /// the next time it is shown.
    /// </summary>
    IEnumerator AnimShowBall(int id)
    {
        Transform trans = null;

        for (int i = 0; i < ballPreviews.Length; i++)
        {
            if(ballPreviews[i].activeSelf)
            {
                trans = ballPreviews[i].transform;
            }
        }

        float f = 0;
        float speed = 8F;

        do
        {
            trans.localScale = Vector3.Lerp(scale1, scale0, f);
            f += Time.unscaledDeltaTime * speed;
            yield return null;
        }
        while(f < 1);

        ballPreviews[id].transform.localScale = scale0;

        SetBallPreview(id);

        trans.localScale = scale1;

        trans = ballPreviews[id].transform;


        f = 0;
        do
        {
            trans.localScale = Vector3.Lerp(scale0, scale1, f);
            f += Time.unscaledDeltaTime * speed;
            yield return null;
        }
        while (f < 1);
        trans.localScale = scale1;

    }
}
