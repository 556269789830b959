/*
 * Spins the object at rotationSpeed degrees per second and lets a left-button drag that starts
 * near its on-screen position add extra yaw. Horizontal drag movement builds up an extra rotation
 * rate, which is added to the constant spin each frame and then eased back toward zero.
 */
using UnityEngine;

public class MenuCameraOrbit : MonoBehaviour
{
    public Vector3 rotationSpeed;
    public float rotationLerpSpeed = 3;
    public float sensitivity = 1;

    private Vector3 targetEulerRot;
    private Transform trans;
    private Vector2 deltamousePosition;
    private Vector3 oldmousePosition;
    private Vector3 centerScreenPos;
    private Vector3 zero = Vector3.zero;

    public Camera myCamera;

    private float trigger;

    private bool updateRotation = false;

    private void Start()
    {
        trans = transform;
        // 5% of screen height
        trigger = Screen.height * 0.05f;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && IsOnCenter())
        {
            deltamousePosition = Vector2.zero;
            oldmousePosition = Input.mousePosition;
            updateRotation = true;
        }
        else if (Input.GetMouseButton(0) && updateRotation)
        {
            deltamousePosition = Input.mousePosition - oldmousePosition;
            oldmousePosition = Input.mousePosition;
            // With sensitivity 1, a 10-pixel rightward move subtracts 10 degrees per second from
            // the extra yaw rate.
            targetEulerRot.y += -deltamousePosition.x * sensitivity;
        }
        else
        {
            updateRotation = false;
        }

		trans.Rotate((rotationSpeed + targetEulerRot) * Time.deltaTime, Space.Self);
		// The extra rate decays every frame, so the added spin fades once dragging stops.
		targetEulerRot = Vector3.Lerp(targetEulerRot, zero, rotationLerpSpeed * Time.deltaTime);
    }

    private bool IsOnCenter()
    {
        centerScreenPos = myCamera.WorldToScreenPoint(trans.position);
        // Input.mousePosition has zero depth, so clearing z keeps the distance purely on screen.
        centerScreenPos.z = 0f;
        // The trigger radius is 5% of screen height, so 54 pixels on a 1080-pixel screen.
        return Vector3.Distance(Input.mousePosition, centerScreenPos) < trigger;
    }
}
