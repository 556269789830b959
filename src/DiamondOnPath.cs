/*
 * Places a diamond above the brick at a given percentage of the path and collects it once the
 * player's brick reaches that depth. Init must run first. ShowOnPath positions or hides the
 * diamond, and Update reports the pickup and hides it.
 */
using UnityEngine;

public class DiamondOnPath : MonoBehaviour
{
    public float heightOffset = 1.5f;

    private Transform trans;
    private int percent;
    private int index;
    private int brickDepth;

    public void Init(int percentOnPath, int diamondIndex)
    {
        trans = transform;
        percent = percentOnPath;
        index = diamondIndex;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowOnPath()
    {
        int lastDepth = GameTimer.Instance.currentPatchLength - 1;
        // The percentage maps onto brick depth. With a patch length of 201 and percent 50, the
        // diamond goes on depth 100.
        brickDepth = Mathf.RoundToInt(lastDepth * percent * 0.01f);
        // Diamonds at or before the first brick's depth, or on a path with one brick or none, stay
        // hidden.
        if (lastDepth <= 0 || brickDepth <= SceneLookManager.Instance.GetFirstBrick().arrayDepth)
        {
            Hide();
            return;
        }

        Brick brick = SceneLookManager.Instance.GetBrickWithDepth(brickDepth);
        if (brick == null)
        {
            Hide();
            return;
        }

        trans.position = brick.posCenter + brick.trans.up * heightOffset;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (trans == null)
            return;

        if (!GameManager.Instance.IsPlaying)
            return;

        Brick playerBrick = PlayerMovingTowards.Instance.currentPlayerBrick;
        // Hiding deactivates the object, which stops Update, so each pickup is reported once.
        if (playerBrick != null && playerBrick.arrayDepth >= brickDepth)
        {
            SceneDiamondsRewardManager.Instance.AddDiamondOnPath(index, ParticlesManager.Instance.MainWorldToCameraWorldPosition(trans.position), GameManager.Instance.UseHardMode);
            Hide();
        }
    }
}
