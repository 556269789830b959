/*
 * Declares a component that only holds an input file name, set in the inspector.
 */
using UnityEngine;

public class EditorSceneController : MonoBehaviour
{
    public string inputFileName;
}
