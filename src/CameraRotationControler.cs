/*
 * Holds a per-level table of camera keyframes indexed by brick arrayDepth. interpolateRotation
 * marks which depths are keys, and eulerRotations and cameraDistance hold the values for those
 * keys. Awake publishes the instance in the static CurrentInstance, which CameraMove reads, and
 * OnDestroy clears it. In the editor, InitializeInEditor sizes the three arrays from a level text
 * file and the scene's bricks. At runtime, the look-ahead methods find the next key after a brick,
 * and the ForSpecificBrick methods interpolate between the surrounding keys for a starting pose.
 */
using UnityEngine;
using System.IO;

public class CameraRotationControler : MonoBehaviour {

    public static CameraRotationControler CurrentInstance;
    /// <summary>
    /// The three arrays are parallel by arrayDepth, and the lookups index them together, so their
    /// lengths must match.
    /// </summary>
    public bool[] interpolateRotation;
    public Vector3[] eulerRotations;
    public float[] cameraDistance;
    private EditorCamera editorCamera;
    private Vector3 currentPositionOfTargetRotation;
    private float startDistance;
    private Vector3 eulerRotationDefault = new Vector3(39.5f, -48.2f, 0f);

    /// <summary>
    /// Reads Resources/&lt;inputFileName&gt;.txt under Application.dataPath. It returns early,
    /// arrays untouched, if the controller is missing, the name is empty or the file does not
    /// exist.
    /// </summary>
    public void InitializeInEditor()
    {
        EditorSceneController sceneController = FindObjectOfType<EditorSceneController>();
        string inputFilePath = string.Empty;

        if (sceneController == null)
        {
            Debug.LogError("[GalmeLor] missing EditorSceneController on scene");
            return;
        }
        else
            inputFilePath = Application.dataPath + "/Resources/" + sceneController.inputFileName + ".txt";

        if (string.IsNullOrEmpty(sceneController.inputFileName))
        {
            Debug.LogError("[GalmeLor] field \"inputFileName\" in EditorSceneController is empty");
            return;
        }

        if (!File.Exists(inputFilePath))
        {
            Debug.LogError("[GalmeLor] input file \"" + inputFilePath + "\" not exist");
            return;
        }

        
        string fileContent = File.ReadAllText(inputFilePath);

        int maxDepth = 0;
        Brick[] bricks = FindObjectsOfType<Brick>();
        foreach (Brick item in bricks)
        {
            if (maxDepth < item.arrayDepth)
                maxDepth = item.arrayDepth;
        }

        // Uses the file length unless maxDepth reaches it: a 120-character file with max depth 80
        // gives 120, while a 50-character file with depth 80 gives 81.
        int size = (maxDepth < fileContent.Length) ? fileContent.Length : maxDepth + 1;


        if (interpolateRotation == null || interpolateRotation.Length == 0)
        {
           
            interpolateRotation = new bool[size];
            eulerRotations = new Vector3[size];
            cameraDistance = new float[size];

            // New tables make the first two depths keys with the default rotation and distance
            // 42.5; every other entry stays false or zero.
            for (int i = 0; i < 2 && i < size; i++)
            {
                interpolateRotation[i] = true;
                eulerRotations[i] = eulerRotationDefault;
                cameraDistance[i] = 42.5f;
            }
        }
        else if (interpolateRotation.Length != size)
        {
            // Resizing keeps entries up to the old length and fills new slots with false and zero.
            // A smaller size drops the tail entries.
            Debug.LogWarning("[GalmeLor] zmiana rozmiaru tablic! było: " + interpolateRotation.Length + ", jest: " + size);

            bool[] newInterpolateData = new bool[size];
            Vector3[] newEulerRotationsData = new Vector3[size];
            float[] newDistanceData = new float[size];

            for (int i = 0; i < size; i++)
            {
                if (i < interpolateRotation.Length)
                {
                    newInterpolateData[i] = interpolateRotation[i];
                    newEulerRotationsData[i] = eulerRotations[i];
                    newDistanceData[i] = cameraDistance[i];
                }
                else
                {
                    newInterpolateData[i] = false;
                    newEulerRotationsData[i] = Vector3.zero;
                    newDistanceData[i] = 0f;
                }
            }
            interpolateRotation = newInterpolateData;
            eulerRotations = newEulerRotationsData;
            cameraDistance = newDistanceData;
        }
    }

    /// <summary>
    /// Rebuilds a missing cameraDistance sized to eulerRotations, with 42.5 at keys and 0
    /// elsewhere. It needs interpolateRotation to be at least that long.
    /// </summary>
    public void Fix()
    {
        if (cameraDistance == null || cameraDistance.Length == 0)
        {
            cameraDistance = new float[eulerRotations.Length];
            for (int i = 0; i < cameraDistance.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    cameraDistance[i] = 42.5f;
                }
            }
            Debug.LogError("FIXED! cameraDistance.Length = " + cameraDistance.Length);
        }
    }
    

    private Vector3 GetEulerRotation(int i)
    {
        return eulerRotations[i];
    }
	
	public EditorCamera EditorCamera 
    {
        get
        {
            if (editorCamera == null)
                editorCamera = FindObjectOfType(typeof(EditorCamera)) as EditorCamera;
            return editorCamera;
        }
    }
	
    /// <summary>
    /// With the arrays null, CameraMove.SetStartRotation falls back to its defaults and
    /// InitializeInEditor builds fresh tables.
    /// </summary>
    public void ClearLevelRotationInfo()
    {
        interpolateRotation = null;
        eulerRotations = null;
        interpolateRotation = null;
        cameraDistance = null;
    }

	#region target rotation control
	
	/// <summary>
	/// Returns 1 minus the player's distance to currentPositionOfTargetRotation over startDistance;
	/// for example, 4 over 10 gives 0.6. It goes negative past startDistance and returns 1 when
	/// startDistance is zero, avoiding a division by zero.
	/// </summary>
	public float GetRotationFactor(Vector3 pos) {
		if (startDistance == 0f) {
            Debug.LogError("GetRotationFactor: 1f");
			return 1f;
		} 
        else {
			float distance = Vector3.Distance(PlayerMovingTowards.Instance.trans.position, currentPositionOfTargetRotation);
			return (1 - (distance / startDistance));
		}
	}
	
	/// <summary>
	/// Same formula measured from the editor camera, without the log.
	/// </summary>
	public float GetRotationFactorInEditor(Vector3 pos) {		
		if (startDistance == 0f) {
			return 1f;
		} else {
			float distance = Vector3.Distance(this.EditorCamera.transform.position, currentPositionOfTargetRotation);
			return (1 - (distance / startDistance));
		}
	}

    /// <summary>
    /// Depth 0 always counts, so the first brick always fetches data. Depths past the table never
    /// do.
    /// </summary>
    public bool NeedToUpdateRotationData(Brick brick)
    {
        if (brick.arrayDepth == 0)
            return true;
        else if (interpolateRotation.Length <= brick.arrayDepth)
            return false;
        else
            return interpolateRotation[brick.arrayDepth];
    }

    /// <summary>
    /// Counts the steps to the next key after the brick and multiplies by the step interval: depth
    /// 3 with the next key at 7 and an interval of 0.25 gives 1.0 s. It returns infinity when no
    /// later key exists.
    /// </summary>
    public float GetRotationTime(Brick brick)
    {
        if (brick.arrayDepth < (eulerRotations.Length - 1))
        {
            for (int i = brick.arrayDepth + 1; i < eulerRotations.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    return (i - brick.arrayDepth) * GameTimer.Instance.currentStepInterval;
                }
            }
        }

        return float.PositiveInfinity;
    }

    /// <summary>
    /// Returns the rotation of the first key strictly after the brick's depth, or identity when
    /// there is no data or no later key.
    /// </summary>
    public Quaternion GetTargetRotation(Brick brick)
    {
        if (interpolateRotation == null || interpolateRotation.Length == 0 || brick.arrayDepth > interpolateRotation.Length)
        {
            return Quaternion.identity;
        }

        if (brick.arrayDepth < (eulerRotations.Length - 1))
        {
            for (int i = brick.arrayDepth + 1; i < eulerRotations.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    return Quaternion.Euler(GetEulerRotation(i));
                }
            }
        }       
        return Quaternion.identity;
    }

    /// <summary>
    /// Same look-ahead as GetTargetRotation but over distances, falling back to 42.5.
    /// </summary>
    public float GetTargetDistance(Brick brick)
    {
        if (interpolateRotation == null || interpolateRotation.Length == 0 || brick.arrayDepth > interpolateRotation.Length)
        {
            return 42.5f;
        }

        if (brick.arrayDepth < (cameraDistance.Length - 1))
        {
            for (int i = brick.arrayDepth + 1; i < cameraDistance.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    return cameraDistance[i];
                }
            }
        }       
        return 42.5f;
    }

    /// <summary>
    /// A key at the brick's own depth is returned directly. Otherwise the method searches back to
    /// index 1 (index 0 is not examined) and forward for keys, then lerps between them. Keys at 2
    /// and 6 with depth 3 give t = 1/4. With no later key it returns the previous key's rotation;
    /// with no earlier key it returns identity.
    /// </summary>
    public Quaternion GetRotationForSpecificBrick(Brick brick)
    {
        if (interpolateRotation == null || interpolateRotation.Length == 0
            || brick.arrayDepth >= interpolateRotation.Length 
            || brick.GetTargetNextBrick() == null)
        {
            return Quaternion.identity;
        }

        if (interpolateRotation[brick.arrayDepth])
        {
            return Quaternion.Euler(GetEulerRotation(brick.arrayDepth));
        }

        int depth = brick.arrayDepth, previousKeyIndex = -1, nextKeyIndex = -1;
        Quaternion rotationStart = Quaternion.identity;

        if (depth > 0)
        {
            for (int i = depth; i > 0; i--)
            {
                if (interpolateRotation[i])
                {
                    rotationStart = Quaternion.Euler(GetEulerRotation(i));
                    previousKeyIndex = i;
                    break;
                }
            }
        }

        if (depth < eulerRotations.Length - 1)
        {
            for (int i = depth + 1; i < eulerRotations.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    // The next key is recorded only when a previous key exists, so interpolation
                    // happens only with keys on both sides.
                    if (previousKeyIndex != -1)
                    {
                        nextKeyIndex = i;
                    }
                    break;
                }
            }
        }

        if (previousKeyIndex != -1 && nextKeyIndex != -1)
        {
            rotationStart = Quaternion.Lerp(Quaternion.Euler(GetEulerRotation(previousKeyIndex)), Quaternion.Euler(GetEulerRotation(nextKeyIndex)),
                (float)(depth - previousKeyIndex) / (float)(nextKeyIndex - previousKeyIndex));
        }
        return rotationStart;
    }

    /// <summary>
    /// Mirrors GetRotationForSpecificBrick for distance, with 0 as the fallback. Keys at 2 (40) and
    /// 6 (30) with depth 3 give 40 + (30 − 40)·0.25 = 37.5.
    /// </summary>
    public float GetCameraDistanceForSpecificBrick(Brick brick)
    {
        if (interpolateRotation == null || interpolateRotation.Length == 0 || brick == null
            || brick.arrayDepth >= interpolateRotation.Length || brick.GetTargetNextBrick() == null)
        {
            return 0f;
        }

        if (interpolateRotation[brick.arrayDepth])        
            return cameraDistance[brick.arrayDepth];        

        int depth = brick.arrayDepth, previousKeyIndex = -1, nextKeyIndex = -1;
        float distance = 0f;

        if (depth > 0)
        {
            for (int i = depth; i > 0; i--)
            {
                if (interpolateRotation[i])
                {
                    distance = cameraDistance[i];
                    previousKeyIndex = i;
                    break;
                }
            }
        }

        if (depth < cameraDistance.Length - 1)
        {
            for (int i = depth + 1; i < cameraDistance.Length; i++)
            {
                if (interpolateRotation[i])
                {
                    if (previousKeyIndex != -1)
                    {
                        nextKeyIndex = i;
                    }
                    break;
                }
            }
        }

        if (previousKeyIndex != -1 && nextKeyIndex != -1)
        {
            distance = Mathf.Lerp(cameraDistance[previousKeyIndex], cameraDistance[nextKeyIndex], 
                (float)(depth - previousKeyIndex) / (float)(nextKeyIndex - previousKeyIndex));
        }
        return distance;
    }

	#endregion

    void Awake()
    {
        // The most recently awoken controller becomes the one CameraMove uses.
        CurrentInstance = this;
    }

    void OnDestroy() {
        CurrentInstance = null;
    }
}
