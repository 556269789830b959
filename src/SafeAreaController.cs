/*
 * Finds the scene's SafeAreaController on demand; IsIphoneX reports whether Screen.safeArea is
 * narrower or shorter than the full screen.
 */
using UnityEngine;

public class SafeAreaController : MonoBehaviour
{
    private static SafeAreaController instance;
    public static SafeAreaController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SafeAreaController)) as SafeAreaController;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public bool IsIphoneX
    {
        get
        {
            Rect safeArea = Screen.safeArea;
            // A reduction in either dimension alone makes this true.
            return safeArea.width < Screen.width || safeArea.height < Screen.height;
        }
    }
}
