/*
 * One shared pickup effect: Show places it at a coin facing lookAtTrans, restarts the animation
 * and sets factor to 1; Update then fades the glow and grows it, deactivating once both fade and
 * animation finish.
 */
using UnityEngine;

public class CoinPickUp : MonoBehaviour
{

    public Animation fbxAnim;
    public SpriteRenderer glowRend;
    public Transform lookAtTrans;

    private Transform glowTrans;
    private Transform trans;
    private float factor;
    private Color targetColor;
    private Vector3 s0, s1;
    private float speed = 2;

    public static CoinPickUp Instance
    {
        get
        {
            return instance;
        }
    }

    private static CoinPickUp instance = null;
    void Start()
    {

        // Instance is only set here, so this object must start active, as Start deactivates it
        // afterwards.
        instance = this;

        glowRend.enabled = false;

        targetColor = new Color(1, 1, 1, 1);
        trans = transform;
        glowRend.sortingOrder = 1;
        glowTrans = glowRend.transform;

        s0 = new Vector3(1, 1, 1);
        s1 = new Vector3(1.5f, 1.5f, 1.5f);

        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        targetColor.a = factor;

        glowRend.color = targetColor;

        // factor 1 gives scale 1, factor 0 gives 1.5.
        glowTrans.localScale = Vector3.Lerp(s1, s0, factor);

        // With speed 2, factor falls from 1 to 0 in about half a second.
        factor -= Time.deltaTime * speed;
        if (factor <= 0 && !fbxAnim.isPlaying)
        {
            glowRend.enabled = false;
            gameObject.SetActive(false);
        }
    }

    public void Show(Transform coinTrans)
    {

        gameObject.SetActive(true);

        trans.position = coinTrans.position;
        trans.LookAt(lookAtTrans);

        fbxAnim.Rewind();
        fbxAnim.Play();

        glowTrans.localScale = s0;
        glowRend.enabled = true;
        factor = 1;
        targetColor.a = factor;
    }

}
