/*
 * Drives a camera rig that follows a target transform. The root trans chases the target's position
 * and eases its rotation toward per-brick keyframes taken from CameraRotationControler. The child
 * camera's negative local z sets the viewing distance. Awake subscribes to GameManager and
 * LevelManager events and disables the component: game start enables LateUpdate, level load and
 * unload toggle the Camera, and game over runs a decaying random shake that freezes all other
 * movement. ShowEndLevelAnimation switches LateUpdate from following to moving toward a fixed
 * point.
 */
using System;
using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class CameraMove : MonoBehaviour {
	
    public enum CameraMoveMode { defaultMove, targetPositionLookAtBall, targetRotationFollowBall, targetPositionAndRotation }
	private CameraMoveMode currentCameraMoveMode;

    static CameraMove instance = null;
    /// <summary>
    /// Looks up the scene object on first use and caches it. It returns null when none exists, so
    /// callers must allow for that.
    /// </summary>
    public static CameraMove Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CameraMove)) as CameraMove;
                if (instance == null)
                    return null;
            }

            return instance;
        }
    }

    public Transform trans;
    public Transform cameraTrans;
    /// <summary>
    /// Only SetStartRotation assigns this; until then the follow lerp factor in LateUpdate is zero
    /// and the rig does not move.
    /// </summary>
    private float currentSpeed;
	public float startSpeed = 8f;
	private float currentRotationSpeed;
	public float startRotationSpeed = 1f;
	private float currentTargetRotationSpeed;
	private Quaternion currentTargetRotation = Quaternion.identity;
	private Quaternion currentRotation = Quaternion.identity;
	
	[HideInInspector] public Camera gameCamera;
	
	private Vector3 currentCameraTargetPos;
    public Transform target;
    private Vector3 targetPosition;
    private Quaternion targetRotation;
    private bool showEndLevelAnimation;
    private bool shake;
    private Vector3 introAnimTargetPos;
    public bool introAnimationIsPlaying;
    private bool introAnimTargetLerp;
    private Vector3 targetPositionVector3;

	/// <summary>
	/// Both start at 42.5, the same default distance CameraRotationControler falls back to.
	/// </summary>
	private float currentTargetDistance = 42.5f;
	private float currentDistance = 42.5f;
    private float currentDistanceSpeed;
    private float currentTargetDistanceSpeed;
    private Vector3 bgStartOffset;


	/// <summary>
	/// Needs target set in the inspector, the camera as child index 0, and live GameManager and
	/// LevelManager instances. Disabling the component here keeps LateUpdate idle until
	/// HandleGameStart.
	/// </summary>
	void Awake()
    {       
        trans = transform;
        cameraTrans = trans.GetChild(0);
        gameCamera = cameraTrans.GetComponent<Camera>();
        
        trans.position = target.position;
        GameManager.Instance.OnGameStart += HandleGameStart;
        GameManager.Instance.OnGameOver += HandleGameOver;
        gameCamera.enabled = false;
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoad;
        LevelManager.Instance.OnLevelUnload += HandleLevelUnload;
		enabled = false;
	}

    void HandleLevelLoad(int levelID)
    {
        gameCamera.enabled = true;
    }

    void HandleLevelUnload()
    {
        gameCamera.enabled = false;
    }
	
	void HandleGameStart() 
    {
        enabled = true;
        showEndLevelAnimation = false;
        shake = false;
    }
	
	void HandleGameOver() 
    {
		// Shake sets the shake flag, which stops LateUpdate; only HandleGameStart clears it again.
		StartCoroutine("Shake");
	}
	
	void LateUpdate() 
    {
        if (shake)
            return;

        if (showEndLevelAnimation)
        {
            // After the animation arrives, showEndLevelAnimation stays true, so the rig holds
            // still until the next game start.
            if (introAnimationIsPlaying)
            {
                if (introAnimTargetLerp)
                {
                    trans.position = Vector3.Lerp(trans.position, introAnimTargetPos, Time.deltaTime * currentSpeed * 0.2f);
                }
                else
                {
                    // An intermediate point advances at the player's speed and the rig lerps to
                    // it, so the camera's travel is roughly capped at player speed.
                    targetPositionVector3 = Vector3.MoveTowards(targetPositionVector3, introAnimTargetPos, Time.deltaTime * GameTimer.Instance.playerSpeed);
                    trans.position = Vector3.Lerp(trans.position, targetPositionVector3, Time.deltaTime * currentSpeed);
                }

                // Lerp only approaches its goal asymptotically, so within 0.03 units the rig snaps
                // to the target and ends the animation.
                if (Vector3.Distance(trans.position, introAnimTargetPos) < 0.03f)
                {
                    trans.position = introAnimTargetPos;
                    introAnimationIsPlaying = false;
                }                               
            }
            return;
        }

        targetPosition = target.position;
		// Exponential follow: at 60 fps with currentSpeed 8, each frame closes about 8/60 ≈ 13% of
		// the remaining gap.
		trans.position = Vector3.Lerp(trans.position, targetPosition, Time.deltaTime * currentSpeed);
	
		// The rotation speed itself eases toward its target, so a new keyframe ramps in instead of
		// jerking.
		currentRotationSpeed = Mathf.Lerp(currentRotationSpeed, currentTargetRotationSpeed, Time.deltaTime * 12f);
		if(Quaternion.Angle(currentRotation, currentTargetRotation) > 0.1f) 
        {		   
			currentRotation = Quaternion.Lerp(currentRotation, currentTargetRotation, Time.deltaTime * currentRotationSpeed);
			trans.rotation = currentRotation;
			// Keeps the target's orientation in step with the rig. Updates stop once within 0.1
			// degrees.
			target.rotation = currentRotation;
		}
		
		currentDistanceSpeed = Mathf.Lerp(currentDistanceSpeed, currentTargetDistanceSpeed, Time.deltaTime * 12f);
        if (Mathf.Abs(currentDistance - currentTargetDistance) > 0.05f)
        {
            // Unlike the rotation, distance changes linearly at currentDistanceSpeed units per
            // second and stops within 0.05.
            currentDistance = Mathf.MoveTowards(currentDistance, currentTargetDistance, Time.deltaTime * currentDistanceSpeed);			
			SetCameraDistance(currentDistance);
		}
	}
	
	/// <summary>
	/// factor decays exponentially toward -0.1 rather than 0, so it crosses zero and the loop ends
	/// in finite time. At 60 fps the first step is 3 − 3.1·4/60 ≈ 2.79. Each frame offsets the rig
	/// randomly within ±0.75·factor on each axis, then the rig returns to posCenter.
	/// </summary>
	private IEnumerator Shake()
    {
        shake = true;
		
		Vector3 posCenter = trans.position;
		
		float factor = 3f;
		float speed = 4f;
		float deltaMove = 0.75f;
		
		do 
        {
			factor = Mathf.Lerp(factor, -0.1f, Time.deltaTime * speed);
			trans.position = posCenter + factor * 
                new Vector3 (
                    UnityEngine.Random.Range(-deltaMove, deltaMove),
				    UnityEngine.Random.Range(-deltaMove, deltaMove), 
                    UnityEngine.Random.Range(-deltaMove, deltaMove)
                    );
			
			yield return 0;
		} 
        while (factor > 0);
        trans.position = posCenter;
	}
	
	
	
	

	public void ShowEndLevelAnimation(Vector3 animTargetPos, bool useLerp = false)
    {
        introAnimTargetLerp = useLerp;
        introAnimationIsPlaying = true;
        // Seeding from the current position makes the MoveTowards path start where the camera
        // already is.
        targetPositionVector3 = trans.position;
        introAnimTargetPos = animTargetPos;
        showEndLevelAnimation = true;

    }
	



    /// <summary>
    /// Derives speeds so that rotation and distance reach the next keyframe within GetRotationTime.
    /// For example, 30° over 1.5 s gives a lerp rate of 30/1.5·0.01745 ≈ 0.35. A distance change
    /// from 42.5 to 30 over 2.5 s gives 5 units/s. When no later key exists the time is infinite,
    /// so both speeds become 0.
    /// </summary>
    public void SetCameraTargetRotation(Brick brick)
    {
        if (CameraRotationControler.CurrentInstance != null)
        {
            if (CameraRotationControler.CurrentInstance.NeedToUpdateRotationData(brick))
            {
                currentTargetRotation = CameraRotationControler.CurrentInstance.GetTargetRotation(brick);
                currentTargetRotationSpeed = Quaternion.Angle(trans.rotation, currentTargetRotation) / CameraRotationControler.CurrentInstance.GetRotationTime(brick) * Mathf.Deg2Rad;

                currentTargetDistance = CameraRotationControler.CurrentInstance.GetTargetDistance(brick);
                currentTargetDistanceSpeed = Mathf.Abs(GetCameraDistance() - currentTargetDistance) / CameraRotationControler.CurrentInstance.GetRotationTime(brick);
            }
        }
    }
	
	/// <summary>
	/// Places the rig at the first brick's centre and zeroes every speed, so no easing carries over
	/// from a previous run. Without controller data it uses a fixed rotation and a distance of
	/// 42.5.
	/// </summary>
	public void SetStartRotation() {
		Brick firstBrick = SceneLookManager.Instance.GetFirstBrick();
		trans.position = firstBrick.posCenter;
		
		currentSpeed = startSpeed;
		
		if (CameraRotationControler.CurrentInstance == null || CameraRotationControler.CurrentInstance.eulerRotations == null)
		{
			currentRotation = Quaternion.Euler(39.5f, -48.2f, 0f);
			currentTargetDistance = 42.5f;
			currentDistance = currentTargetDistance;
			SetCameraDistance(currentDistance);
		}
		else
		{
			currentRotation = CameraRotationControler.CurrentInstance.GetRotationForSpecificBrick(firstBrick);
			currentTargetDistance = CameraRotationControler.CurrentInstance.GetCameraDistanceForSpecificBrick(firstBrick);
			currentDistance = currentTargetDistance;
		}
		
		// Applies the interpolated distance from the controller; in the default branch this
		// repeats the same value.
		if (CameraRotationControler.CurrentInstance != null)
		{
			SetCameraDistance(currentDistance);
		}
		
		currentTargetRotation = currentRotation;
		trans.rotation = currentRotation;
		target.rotation = currentRotation;
		
		currentRotationSpeed = 0f;
		currentTargetRotationSpeed = 0f;
		
		currentDistanceSpeed = 0f;
		currentTargetDistanceSpeed = 0f;
	}
	
	#region camera distance
	
	public float GetCameraDistance()
    {
		// The camera sits behind the pivot on local −z, so distance is the negated z.
		return -cameraTrans.localPosition.z;
	}
	
	public void SetCameraDistance(float dist)
    {
		if (dist != -cameraTrans.localPosition.z)
        {
			// Also resets the local x and y to zero; the write is skipped when the distance is
			// unchanged.
			cameraTrans.localPosition = new Vector3(0f, 0f, -dist);
		}
	}
	
	#endregion
}
