/*
 * Moves a given ball under a holder and replays this object's animation from the start, with a
 * singleton found lazily in the scene.
 */
using UnityEngine;

public class GameOverBallAnim : MonoBehaviour
{
    private static GameOverBallAnim instance = null;
    public static GameOverBallAnim Instance
    {
        get
        {
            if (instance == null)
            {
                // Searches only while the cached reference is null; OnDestroy clears it so later
                // access searches again.
                instance = FindObjectOfType(typeof(GameOverBallAnim)) as GameOverBallAnim;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public Transform ballParent;
    Animation anim;

    void Start()
    {
        anim = GetComponent<Animation>();
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void StartAnim(Transform ballTransform)
    {
        ballTransform.parent = ballParent;
        ballTransform.localPosition = Vector3.zero;

        // Rewinding first makes a repeated call restart the clip from its beginning.
        anim.Rewind();
        anim.Play();
    }
}
