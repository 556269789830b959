/*
 * A single path tile that the ball travels over, linked to its neighbours by prevBrick, nextBrick,
 * turnBrick and teleportNextBrick. Init derives the entry, centre and game-over points from the
 * placed transform. GetInputNextBrick compares the tap state in InputDown with what the brick
 * needs to decide whether the ball may go on, and to which brick. When the ball reaches the
 * centre, BallOnCenterOfThisBrick corrects the timer, turns the camera, fires OnBall once and
 * reveals the bricks ahead. Those bricks stay hidden until spawned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Brick : MonoBehaviour
{
    public enum BehaviourType { normal, jump, barrier, teleport, stopAndWait }

    private const float brickLength = 5f;
    private const float spawnAnimSpeed = 4f;

    public BehaviourType myBehaviourType = BehaviourType.normal;
    public int arrayDepth;

    public Brick nextBrick;
    public Brick prevBrick;
    public Brick turnBrick;
    public Brick teleportNextBrick;

    public bool waitForInput;
    public int waitForSteps;
    public bool visibleBallWhenWait;
    public bool gameOverBrick;
    public bool planeX;
    public bool planeY = true;
    public bool planeZ;

    public GameObject highlightObject;
    public UnityEvent OnBall = new UnityEvent();

    [HideInInspector]
    public Transform trans;
    [HideInInspector]
    public Vector3 posCenter, pos0, posGameOver;
    [HideInInspector]
    public bool firstBrick, InputDown, visited;

    private Vector3 scale1;
    private Renderer[] renderers;
    /// <summary>
    /// Once set, the brick is not shown or animated again, and Awake leaves its renderers alone.
    /// </summary>
    private bool spawned;
    private bool eventInvoked;

    void Awake()
    {
        trans = transform;
        scale1 = trans.localScale;
        renderers = GetComponentsInChildren<Renderer>(true);
        if (!spawned)
            SetRenderers(false);
    }

    public void Init()
    {
        trans = transform;
        posCenter = trans.position;
        // With brickLength 5 and a centre at z = 10 facing +z, pos0 is at z = 7.5 and posGameOver
        // at z = 15.
        pos0 = posCenter - trans.forward * (brickLength * 0.5f);
        posGameOver = posCenter + trans.forward * brickLength;

        if (myBehaviourType == BehaviourType.stopAndWait)
            InputDown = true;
    }

    public Brick GetTargetNextBrick()
    {
        // A teleport link beats a turn, and a turn beats the straight link.
        if (myBehaviourType == BehaviourType.teleport && teleportNextBrick != null)
            return teleportNextBrick;
        if (turnBrick != null)
            return turnBrick;
        return nextBrick;
    }

    public Brick GetInputNextBrick()
    {
        if (myBehaviourType == BehaviourType.stopAndWait)
            return nextBrick;

        // The first brick never needs a tap; any other brick needs one if it waits for input or
        // turns. The ball goes on only when InputDown matches that need, so a missing tap on a
        // turn and a tap on a plain brick both give null.
        bool needsInput = !firstBrick && (waitForInput || turnBrick != null);
        if (InputDown != needsInput)
            return null;
        return GetTargetNextBrick();
    }

    public void SetHighlight()
    {
        if (prevBrick != null && prevBrick.highlightObject != null)
            prevBrick.highlightObject.SetActive(false);
        if (highlightObject != null)
            highlightObject.SetActive(true);
    }

    public void InvokeEvent()
    {
        if (eventInvoked)
            return;
        eventInvoked = true;
        OnBall.Invoke();
    }

    public void BallOnCenterOfThisBrick(bool afterInput)
    {
        GameTimer.Instance.CorrectTime(this, afterInput);

        if (CameraMove.Instance != null)
            CameraMove.Instance.SetCameraTargetRotation(this);

        InvokeEvent();
        ShowSpawnAnimRecursive(LevelManager.Instance.currentLevelInfo.showBricksAheadCounter);
    }

    public void ShowSpawnAnimRecursive(int count)
    {
        ShowSpawnAnim();
        Brick next = GetTargetNextBrick();
        // A count of 2 reveals this brick and two more along the target links.
        if (count > 0 && next != null)
            next.ShowSpawnAnimRecursive(count - 1);
    }

    void ShowSpawnAnim()
    {
        if (spawned)
            return;
        spawned = true;
        SetRenderers(true);
        if (gameObject.activeInHierarchy)
            StartCoroutine(SpawnAnim());
    }

    IEnumerator SpawnAnim()
    {
        float factor = 0f;
        do
        {
            // At spawnAnimSpeed 4 the growth from 1% to full size takes about a quarter of a
            // second.
            factor = Mathf.Clamp01(factor + Time.deltaTime * spawnAnimSpeed);
            trans.localScale = Vector3.Lerp(scale1 * 0.01f, scale1, factor);
            yield return null;
        }
        while (factor < 1f);
    }

    void SetRenderers(bool show)
    {
        if (renderers == null)
            return;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = show;
        }
    }
}
