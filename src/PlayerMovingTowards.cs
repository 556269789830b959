/*
 * Moves the player ball along a level's chain of bricks. Each frame it reads a tap, decides the
 * next brick, and moves the ball toward the current target point. GameManager and LevelManager
 * events switch the component between its states: disabled until a game starts, enabled while
 * playing, and disabled again on unload or when the last brick is reached. The current brick, the
 * target point and the waiting and before-game-over flags are shared between Update, the input
 * check, the step methods and the wait coroutine. A tap that comes too late, or that has no next
 * brick to go to, leads either to an instant game over or to a falling sequence that ends in one.
 */
using UnityEngine;
using System.Collections;
using CrasheyeLib;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerMovingTowards : MonoBehaviour
{
    public static bool showTargetMarker = false;
    private static PlayerMovingTowards instance = null;
    public bool instantExplosion = false;
    [HideInInspector]
    public Transform trans;
    /// <summary>
    /// targetPoint is what Update moves the ball toward with MoveTowards; startPos and startRot are
    /// the pose captured in Awake and restored on reset and unload.
    /// </summary>
    Vector3 targetPoint, startPos;
    Quaternion startRot;
    public Brick currentPlayerBrick;
    Quaternion projectorRotationPlaneX = Quaternion.Euler(0, 270, 270);
    Quaternion projectorRotationPlaneY = Quaternion.Euler(90, 0, 0);
    Quaternion projectorRotationPlaneZ = Quaternion.Euler(0, 0, 270);

    MeshRenderer  currentMeshRendererFixed;
    MeshRenderer[] hatRenderers;
    public Transform fixedObjectTrans, parentToLookAt, parentBall0, hatParent;

    

    Transform ball, hat;

    public Stroke stroke;

    public TeleportEffect teleportEffect;

    public Transform projectorTrans, ballsParent;

    public float ballRotationSpeed = 500;
    /// <summary>
    /// jumpTime is derived from distance, so jumpHeight and distanceToTimeFactor together set the
    /// arc: a jump ends once the ball has travelled about 0.25 / 0.03 ≈ 8.3 units from its start.
    /// </summary>
    float jumpHeight = 3, jumpSpeed = 0.7f, distanceToTimeFactor=0.03f, autoplayDelay = 0.2f, gameOverSpeedMultiplierStartValue = 0.1f, fallingAcceleration = 0.04f, gameOverTranslateSpeed = 21;
    Vector3 rotVector;

    public AnimationCurve jumpCurve, jumpZjebanyCurve;
    float jumpTime;
    bool jump;
    Brick jumpBrick;
    Vector3 jumpStartPos;
    bool forceJumpAfterStart = false;
    /// <summary>
    /// Tilts the brick's up vector before the jump offset is applied to ballsParent, so the lift is
    /// not along the brick normal itself.
    /// </summary>
    Quaternion fixBallJumpRotationQuaternion = Quaternion.Euler(-15, 18, 0f);

    float autoplayAllowNextInputTime;
    public bool blockPlayerInput;

    bool firstInputAfterAutoplay;

    /// <summary>
    /// Amount the target point sinks each frame during the falling sequence; it is reset to
    /// gameOverSpeedMultiplierStartValue only in HandleGameStart.
    /// </summary>
    float fallingSpeed;

    bool gameOver;
    float gameOverTime;
    Vector3 gameOverTranslate;

    Vector3 transPos;

    bool waiting;
    /// <summary>
    /// Set once a fall toward the game-over point has begun; while it is true, InputDown ignores
    /// every tap.
    /// </summary>
    bool beforeGameover;

    Vector3 tmpLookRotationVector;
    Vector3 tmpVectorZero = Vector3.zero;



    /// <summary>
    /// Lazy lookup that searches the scene once and caches the result; returns null if no such
    /// component exists.
    /// </summary>
    public static PlayerMovingTowards Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(PlayerMovingTowards)) as PlayerMovingTowards;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    /// <summary>
    /// Toggles the ball mesh and every hat mesh together; each is skipped if it has not been
    /// created yet by InitBall.
    /// </summary>
    public void SetRenderer(bool show)
    {
        if (currentMeshRendererFixed)
        {
            currentMeshRendererFixed.enabled = show;
        }
        if(hatRenderers != null)
        {
            for (int i = 0; i < hatRenderers.Length; i++)
            {
                hatRenderers[i].enabled = show;
            }
        }
	}


    /// <summary>
    /// Starts a jump arc from the current position. Update drives it through the jump flag, and
    /// jumpBrick keeps the brick whose up vector orients the arc even after the current brick
    /// changes.
    /// </summary>
    public void Jump()
    {
        jumpStartPos = trans.position;
        jumpTime = 0;
        jump = true;
        jumpBrick = currentPlayerBrick;
        JumpFx.Instance.Show(trans, currentPlayerBrick.trans);
    }

    /// <summary>
    /// Places the ball on the level's first brick and faces it toward the next target. If the brick
    /// after the first is a jump brick, Update performs that jump on its first frame.
    /// </summary>
    private void FindFirstBrick()
    {
        currentPlayerBrick = SceneLookManager.Instance.GetFirstBrick();
        if (currentPlayerBrick.nextBrick != null && currentPlayerBrick.nextBrick.myBehaviourType == Brick.BehaviourType.jump)
        {
            forceJumpAfterStart = true;
        }
        trans.position = currentPlayerBrick.posCenter;
        tmpLookRotationVector = currentPlayerBrick.GetTargetNextBrick().pos0 - trans.position;
        // Skips the rotation when the ball already sits on the target, because LookRotation cannot
        // use a zero direction.
        if (tmpLookRotationVector != tmpVectorZero)
        {
            parentToLookAt.rotation = Quaternion.LookRotation(tmpLookRotationVector, currentPlayerBrick.trans.up);
        }
        MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.brick, 1);
    }

    /// <summary>
    /// Caches the transform and the spawn pose before any level handler runs. These cached values
    /// are what ResetTrans and HandleOnLevelUnload restore.
    /// </summary>
    void Awake()
    {
        trans = transform;
        startPos = trans.position;
        startRot = trans.rotation;
        targetPoint = startPos;
        projectorTrans.gameObject.SetActive(false);
        rotVector = new Vector3(ballRotationSpeed, 0, 0);
    }


    // Use this for initialization
    void Start ()
    {
        GameManager.Instance.OnGameStart += HandleGameStart;
        GameManager.Instance.OnGameOver += HandleGameOver;
        GameManager.Instance.OnGameLevelWin += HandleGameLevelWin;
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
        LevelManager.Instance.OnLevelUnload += HandleOnLevelUnload;
        // The component stays disabled, so Update does not run, until HandleGameStart enables it.
        enabled = false;
    }

    /// <summary>
    /// Detaches the object first, because SceneManager.MoveGameObjectToScene only accepts root
    /// objects.
    /// </summary>
    public void ResetTrans()
    {
        trans.parent = null;
        trans.position = startPos;
        trans.rotation = startRot;
        jump = false;
        ballsParent.localPosition = Vector3.zero;
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetSceneByName(LevelManager.mainSceneName));
    }

    /// <summary>
    /// StopAllCoroutines cancels a pending WaitingCoroutine. waiting is then cleared by hand,
    /// because the coroutine would otherwise never reset it and InputDown would keep rejecting
    /// taps.
    /// </summary>
    void HandleOnLevelUnload()
    {
        SetRenderer(false);
        trans.position = startPos;
        trans.rotation = startRot;
        projectorTrans.gameObject.SetActive(false);
        gameOver = false;


        currentPlayerBrick = null;
        StopAllCoroutines();
        waiting = false;

        enabled = false;
    }

    /// <summary>
    /// Order matters here: the brick must be found before the bricks ahead of it can be spawned,
    /// and the ball is created before its renderers are shown.
    /// </summary>
    void HandleLevelLoadIsDone(int levelID)
    {
        FindFirstBrick();
        InitBall();

        SpawnFirstBricks();

        SetRenderer(true);
    }

    /// <summary>
    /// Aims the ball at the game-over point of the next brick. It then runs toward that point
    /// unless a tap or proximity check advances it first.
    /// </summary>
    void HandleGameStart()
    {
        Debug.Log("[GalmeLor] PlayerMovingTowards.HandleGameStart: Time.time = " + Time.time);

        blockPlayerInput = false;
        fallingSpeed = gameOverSpeedMultiplierStartValue;

        currentPlayerBrick.SetHighlight();
        projectorTrans.gameObject.SetActive(true);
        
        gameOver = false;
        beforeGameover = false;

        trans.position = currentPlayerBrick.posCenter;
        targetPoint = currentPlayerBrick.GetTargetNextBrick().posGameOver;
        enabled = true;
    }

    /// <summary>
    /// Replaces any previous ball and hat with the ones currently chosen in the shop. The ball goes
    /// under parentToLookAt so the look rotation in Update turns it, and the hat goes under
    /// hatParent. The hat may be absent, and in that case hatRenderers is set to null so
    /// SetRenderer skips it.
    /// </summary>
    void InitBall()
    {
        if(ball != null)
        {
            Destroy(ball.gameObject);
        }
        if(hat != null)
        {
            Destroy(hat.gameObject);
        }

        ball = Shop.Instance.InstantiateCurrentBall();
        hat = Shop.Instance.InstantiateCurrentHat();

        

        // The ball transform is also the one Update spins and the one the game-over effect is
        // shown at.
        fixedObjectTrans = ball;

        ball.parent = parentToLookAt;

        ball.localPosition = Vector3.zero;
        ball.localRotation = Quaternion.identity;

        if (hat != null)
        {
            hat.parent = hatParent;


            hat.localPosition = Vector3.zero;
            hat.localRotation = Quaternion.identity;
        }



        currentMeshRendererFixed = ball.GetComponent<MeshRenderer>();

        if (hat != null)
        {
            hatRenderers = hat.GetComponentsInChildren<MeshRenderer>();
        }
        else
        {
            hatRenderers = null;
        }

    }

    /// <summary>
    /// Records a death cause only if none was set earlier; for example, Update sets missed_turn or
    /// unnecessary_tap before calling GameOver. A normal brick is classified by its turn brick
    /// first, then by the type of the following brick.
    /// </summary>
    void HandleGameOver()
    {
        currentPlayerBrick.InvokeEvent();
        gameOver = true;
        gameOverTime = Time.time;
        projectorTrans.gameObject.SetActive(false);

        if (ExponeaManager.Instance.endLevelParameters.deathCause == ExponeaManager.EndLevelParameters.DeathCause.none)
        {
            switch (currentPlayerBrick.myBehaviourType)
            {
                case Brick.BehaviourType.normal:

                    if (currentPlayerBrick.turnBrick != null)
                    {
                        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.missed_turn;
                    }
                    else if (currentPlayerBrick.nextBrick.myBehaviourType == Brick.BehaviourType.jump)
                    {
                        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.missed_jump;
                    }
                    else if (currentPlayerBrick.nextBrick.myBehaviourType == Brick.BehaviourType.barrier)
                    {
                        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.missed_barrier;
                    }
                    else
                    {
                        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.unnecessary_tap;
                    }

                    break;
                
                case Brick.BehaviourType.teleport:
                    if (currentPlayerBrick.waitForInput)
                    {
                        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.missed_teleport;
                    }
                    else
                    {
                        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.tower_hole;
                    }
                    break;
            }
 
    }

        
        SetRenderer(false);

        // The explosion is skipped while the game is paused.
        if(!GameManager.Instance.paused)
            ShowGameOverExplosion();
    }

    void HandleGameLevelWin()
    {
        ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.level_completed;
    }

    void SpawnFirstBricks()
    {
        currentPlayerBrick.ShowSpawnAnimRecursive(LevelManager.Instance.currentLevelInfo.showBricksAheadCounter);
    }

    /// <summary>
    /// The crash sound plays only when the level was not won; the visual effect plays whenever a
    /// GameOverFx instance exists.
    /// </summary>
    public void ShowGameOverExplosion()
    {
        if (!GameManager.Instance.levelWin)
        {
            SoundManager.Instance.Play(SoundManager.Sound.crash);
        }
        if (GameOverFx.Instance)
        {
            GameOverFx.Instance.Show(fixedObjectTrans);
        }
    }



    /// <summary>
    /// Advances to the brick the last tap selected, or handles having none. With no next brick and
    /// tutorial protection on, the tap is cleared so the player can retry. Otherwise the game ends
    /// at once, or a fall begins whose trigger height is 6 units below the game-over point.
    /// </summary>
    void PerformNextPlayerBrickStep()
    {
        if(currentPlayerBrick.myBehaviourType != Brick.BehaviourType.stopAndWait && currentPlayerBrick.GetInputNextBrick() == null)
            
        {
            if (TutorialManager.Instance.GameOverProtection)
            {
                if (TutorialManager.Instance.gameOverProtectionToFirstInput)
                {
                    TutorialManager.Instance.ShowGameOverProtectionMessageAndHide();
                }

                currentPlayerBrick.InputDown = false;
            }
            else
            {
                if (instantExplosion)
                {
                    GameManager.Instance.GameOver(GameManager.GameOverType.explosion);
                }
                else
                {
                    targetPoint = currentPlayerBrick.posGameOver;
                    beforeGameover = true;
                    gameOverTriggerPosY = targetPoint.y - 6f;
                }
            }
        }
        else
        {

            currentPlayerBrick = currentPlayerBrick.GetInputNextBrick();
            MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.brick, 1);

            currentPlayerBrick.SetHighlight();


            currentPlayerBrick.visited = true;

            // Aims 10% of the way from the brick centre toward its game-over point. For example, a
            // centre at y 0 and a game-over point at y 10 give a target at y 1.
            targetPoint = Vector3.Lerp(currentPlayerBrick.posCenter, currentPlayerBrick.posGameOver, 0.1f);
           

            // Reaching the final brick wins the level; SetTargetBrick then still runs that brick's
            // arrival logic.
            if (currentPlayerBrick.gameOverBrick)
            {
                GameManager.Instance.GameLevelWin();
                SetTargetBrick(currentPlayerBrick);
            }
        }
    }

    /// <summary>
    /// Returns whether this frame counts as a tap. While blocked, waiting or falling, it always
    /// returns false. In autoplay, it consumes the AUTO_INPUT flag once and ignores it if the brick
    /// already has input.
    /// </summary>
    bool InputDown()
    {
        if (blockPlayerInput || waiting || beforeGameover)
        {
            return false;
        }
        if(AutoplayerObject.autoplayer)
        {
            if(!firstInputAfterAutoplay)
            {
                firstInputAfterAutoplay = true;
            }
            if(AutoplayerObject.AUTO_INPUT)
            {
                AutoplayerObject.AUTO_INPUT = false;
                if (currentPlayerBrick.InputDown)
                {
                    return false;
                }
                
                return true;
            }
            return false;
        }
        // On the first manual frame after autoplay, a held button counts as a tap on a brick that
        // waits for input or turns, so a press already held down carries over. Otherwise only a
        // fresh press below 80% of the screen height counts, because mousePosition.y is measured
        // from the bottom.
        if ((firstInputAfterAutoplay && Input.GetMouseButton(0) && !currentPlayerBrick.InputDown && (currentPlayerBrick.waitForInput || currentPlayerBrick.turnBrick != null)) 
            || (Input.GetMouseButtonDown(0) && Input.mousePosition.y < Screen.height * 0.8f))
        {
            if (firstInputAfterAutoplay)
            {
                firstInputAfterAutoplay = false;
            }
            return true;
        }

        if (firstInputAfterAutoplay)
        {
            firstInputAfterAutoplay = false;
        }
        return false;
    }

    public void WaitFor(int steps)
    {
        StartCoroutine(WaitingCoroutine(steps));
    }

    /// <summary>
    /// Holds the ball for (steps + 1) step intervals; for example, 2 steps at 0.5 s each wait 1.5
    /// s. Afterward it marks input on a brick that waits for input so the step is accepted,
    /// advances, and then snaps without any effect onto the new current brick's centre.
    /// </summary>
    IEnumerator WaitingCoroutine(int steps)
    {
        SetRenderer(currentPlayerBrick.visibleBallWhenWait);
        GameTimer.Instance.StartWaiting(steps);
        waiting = true;
        yield return new WaitForSeconds((steps + 1) * GameTimer.Instance.currentStepInterval);
        waiting = false;
        if (currentPlayerBrick.waitForInput)
        {
            currentPlayerBrick.InputDown = true;
        }
        GameTimer.Instance.StopWaiting();
        PerformNextPlayerBrickStep();

        Teleport(currentPlayerBrick, false);

        SetRenderer(true);
    }

    float gameOverTriggerPosY;

    // Update is called once per frame
    void Update ()
    {
        if(gameOver)
        {
            return;
        }

        // The fall sinks the target faster each frame. Starting at 0.1 and adding 0.04 per frame,
        // the drops total 5.7 after 15 frames and 6.4 after 16, so game over fires on the 16th
        // frame.
        if(beforeGameover)
        {
            targetPoint.y -= fallingSpeed;
            fallingSpeed += fallingAcceleration;
            if (targetPoint.y < gameOverTriggerPosY)
            {
                GameManager.Instance.GameOver(GameManager.GameOverType.explosion);
            }


        }

        // Set by FindFirstBrick when the second brick is a jump brick.
        if (forceJumpAfterStart)
        {
            forceJumpAfterStart = false;
            Jump();
        }

        if (currentPlayerBrick != null)
        {
            transPos = trans.position;
            // A tap is accepted only once per brick, and never on the first brick.
            if (InputDown() && !currentPlayerBrick.firstBrick && !currentPlayerBrick.InputDown)
            {
                currentPlayerBrick.InputDown = true;

                if (currentPlayerBrick.GetInputNextBrick() != null && TutorialManager.Instance.gameOverProtectionToFirstInput)
                {
                    TutorialManager.Instance.gameOverProtectionToFirstInput = false;
                }

                if (currentPlayerBrick.myBehaviourType == Brick.BehaviourType.normal)
                {
                    MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.turn, 1);
                }
                if (currentPlayerBrick.myBehaviourType == Brick.BehaviourType.teleport)
                {
                    MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.teleport, 1);
                    Teleport(currentPlayerBrick.teleportNextBrick, true);
                }
                else if (currentPlayerBrick.waitForInput && currentPlayerBrick.GetInputNextBrick() != null && currentPlayerBrick.GetInputNextBrick().myBehaviourType == Brick.BehaviourType.jump)
                {
                    MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.jump, 1);
                    Jump();
                }

                

                // A tap more than 4.1 units from the current brick is too late. If the ball is
                // already past the brick along the previous-to-current direction (positive dot
                // product), it missed the turn and falls at once. Otherwise the tap counts as
                // unnecessary and the fall sequence starts. Teleport bricks are exempt because the
                // ball has just been moved away from them.
                if (Vector3.Distance(transPos, currentPlayerBrick.trans.position) > 4.1f && currentPlayerBrick.myBehaviourType != Brick.BehaviourType.teleport)
                {

                    if (!TutorialManager.Instance.GameOverProtection)
                    {
                        Vector3 prevToCurrentBrick = currentPlayerBrick.trans.position - currentPlayerBrick.prevBrick.trans.position;
                        Vector3 brickToBall = trans.position - currentPlayerBrick.trans.position;

                        if (Vector3.Dot(brickToBall, prevToCurrentBrick) > 0)
                        {
                            ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.missed_turn;
                            GameManager.Instance.GameOver(GameManager.GameOverType.defaultFalling);
                        }
                        else
                        {
                            ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.unnecessary_tap;
                            beforeGameover = true;
                            targetPoint = currentPlayerBrick.posGameOver;

                            

                            gameOverTriggerPosY = targetPoint.y - 6f;
                        }
                        

                        
                    }
                }
                else
                {
                    SetTargetBrick(currentPlayerBrick, true);
                    PerformNextPlayerBrickStep();
                }
                TutorialManager.Instance.HandleInputDown();
            }
            // Under tutorial protection, a brick with no next brick never keeps its tap, so a
            // later correct tap can still register.
            if (currentPlayerBrick.GetInputNextBrick() == null && TutorialManager.Instance.GameOverProtection)
            {
                currentPlayerBrick.InputDown = false;
            }


            // With no next brick (and not a stop-and-wait brick), the ball either ends the game or
            // ends the level. MoveTowards lands exactly on the target, so the distance reaches 0.
            // A tapped brick then means a miss-click. Otherwise the target moves to the game-over
            // point, and game over fires once it is within gameOverDistance, or at the latest when
            // the ball arrives there.
            if (currentPlayerBrick.myBehaviourType != Brick.BehaviourType.stopAndWait && currentPlayerBrick.GetInputNextBrick() == null)
            {
                if (!currentPlayerBrick.gameOverBrick && Vector3.Distance(transPos, targetPoint) == 0)
                {
                    if (currentPlayerBrick.InputDown)
                    {
                        GameManager.Instance.GameOver(GameManager.GameOverType.missclickFalling);
                    }
                    else
                    {
                        targetPoint = currentPlayerBrick.posGameOver;
                        if (Vector3.Distance(transPos, targetPoint) <= gameOverDistance)
                        {
                            GameManager.Instance.GameOver(GameManager.GameOverType.defaultFalling);
                        }
                    }
                }
                else if(currentPlayerBrick.gameOverBrick && Vector3.Distance(transPos, targetPoint) <= 0.333f)
                {
                    enabled = false;
                }
            }
            else if (!waiting)
            {
                // Advances without a tap once the ball is within 2.5 units of the next brick's
                // centre or 0.5 units of the target. The second waiting check catches a wait that
                // SetTargetBrick has just started.
                if (Vector3.Distance(transPos, currentPlayerBrick.GetInputNextBrick().posCenter) < 2.5f || Vector3.Distance(transPos, targetPoint) < 0.5f)
                {

                    SetTargetBrick(currentPlayerBrick);
                    if (!waiting)
                    {
                        PerformNextPlayerBrickStep();
                    }
                }
            }


            if(jump)
            {
                // jumpTime is recomputed from the distance travelled, so the increment below only
                // affects this frame's end check.
                jumpTime = Vector3.Distance(jumpStartPos, transPos) * distanceToTimeFactor;

                ballsParent.localPosition = fixBallJumpRotationQuaternion * jumpBrick.trans.up * (jumpZjebanyCurve.Evaluate(jumpTime) * jumpHeight);

                jumpTime += Time.deltaTime * jumpSpeed;
                if (jumpTime > 0.25f)
                {
                    jump = false;
                    ballsParent.localPosition = Vector3.zero;
                }
            }
            if(waiting)
            {
                return;
            }
            trans.position = Vector3.MoveTowards(transPos, targetPoint, Time.deltaTime * GameTimer.Instance.playerSpeed);
            tmpLookRotationVector = targetPoint - trans.position;
            if (tmpLookRotationVector != tmpVectorZero)
            {
                // Turns smoothly toward the direction of travel, using the current brick's up
                // vector so the ball stays oriented to the brick's surface.
                parentToLookAt.rotation = Quaternion.Lerp(parentToLookAt.rotation, Quaternion.LookRotation(tmpLookRotationVector, currentPlayerBrick.trans.up), Time.deltaTime * 12f);
            }


            fixedObjectTrans.Rotate(rotVector * Time.deltaTime, Space.Self);

            

            UpdateProjectorRotation();

        }
    }

    /// <summary>
    /// Eases the projector toward the rotation for the brick's plane, checking X, then Y, then Z. A
    /// brick with none of these set leaves the projector as it is.
    /// </summary>
    void UpdateProjectorRotation()
    {
        if (currentPlayerBrick == null)
        {
            return;
        }
        if (currentPlayerBrick.planeX)
        {
            projectorTrans.rotation = Quaternion.Lerp(projectorTrans.rotation, projectorRotationPlaneX, Time.deltaTime * 8f);
        }
        else if (currentPlayerBrick.planeY)
        {
            projectorTrans.rotation = Quaternion.Lerp(projectorTrans.rotation, projectorRotationPlaneY, Time.deltaTime * 8f);
        }
        else if (currentPlayerBrick.planeZ)
        {
            projectorTrans.rotation = Quaternion.Lerp(projectorTrans.rotation, projectorRotationPlaneZ, Time.deltaTime * 8f);
        }
    }

    void Teleport(Brick toBrick, bool showVisualAndSoundEffect = true)
    {
        if (showVisualAndSoundEffect)
        {
            teleportEffect.Show();
        }
        trans.position = toBrick.posCenter;
        // transPos is refreshed as well, because Update moves the ball from this cached position
        // later in the same frame; without it, the teleport would be undone.
        transPos = trans.position;
        targetPoint = toBrick.GetTargetNextBrick().posCenter;
    }

    /// <summary>
    /// Runs the arrival logic on currentPlayerBrick: it notifies the brick, teleports onward from a
    /// teleport brick, and starts the wait on a stop-and-wait brick.
    /// </summary>
    void SetTargetBrick(Brick brick, bool afterInput = false)
    {
        currentPlayerBrick.BallOnCenterOfThisBrick(afterInput);
        if (currentPlayerBrick.myBehaviourType == Brick.BehaviourType.teleport)
        {
            MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.teleport, 1);
            Teleport(currentPlayerBrick.teleportNextBrick, false);
        }
        if (currentPlayerBrick.myBehaviourType == Brick.BehaviourType.stopAndWait)
        {
            WaitFor(currentPlayerBrick.waitForSteps);
        }
        
    }

    float gameOverDistance = 3f;
    public Text gameOverDistanceTxt;
    float lastCSF;

    public void IncreaseGameOverDistance()
    {
        gameOverDistance += 0.25f;
        UpdateGameOverDistanceTxt();
    }
    public void DecreaseGameOverDistance()
    {
        gameOverDistance -= 0.25f;
        UpdateGameOverDistanceTxt();
    }
    /// <summary>
    /// Keeps the distance between 3 and 5, in steps of 0.25 from the buttons. The label shows 5
    /// minus the distance, so a distance of 3 reads "2 (max)" and a distance of 5 reads "0 (min)".
    /// </summary>
    void UpdateGameOverDistanceTxt()
    {
        gameOverDistance = Mathf.Clamp(gameOverDistance, 3, 5F);
        if (gameOverDistance == 3f)
        {
            gameOverDistanceTxt.text = "GameOver dist: " + (-gameOverDistance + 5f) + " (max)";
        }
        else if (gameOverDistance == 5f)
        {
            gameOverDistanceTxt.text = "GameOver dist: " + (-gameOverDistance + 5f) + " (min)";
        }
        else
        {
            gameOverDistanceTxt.text = "GameOver dist: " + (-gameOverDistance + 5f);
        }
    }
}
