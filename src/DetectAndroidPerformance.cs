/*
 * Logs the device model, name, operating system and screen size. AdjustFramerate applies the
 * inspector's frame rate to Application.targetFrameRate. Instance finds the component on first use
 * and returns null while none exists.
 */
using UnityEngine;

public class DetectAndroidPerformance : MonoBehaviour
{
    private static DetectAndroidPerformance instance;
    public static DetectAndroidPerformance Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(DetectAndroidPerformance)) as DetectAndroidPerformance;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public int targetFrameRate = 60;

    public void PrintDetails()
    {
        Debug.Log("[DetectAndroidPerformance] device: " + SystemInfo.deviceModel + " (" + SystemInfo.deviceName + "), os: " + SystemInfo.operatingSystem + ", screen: " + Screen.width + "x" + Screen.height);
    }

    public void AdjustFramerate()
    {
        Application.targetFrameRate = targetFrameRate;
    }
}
