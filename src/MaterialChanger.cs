/*
 * Passes the skinned mesh renderers under this object to MaterialManager for conversion at start.
 */
using UnityEngine;

public class MaterialChanger : MonoBehaviour
{
    void Start()
    {
        MaterialManager.Instance.ConvertObjectsToOneMaterial(GetComponentsInChildren<SkinnedMeshRenderer>());
    }
}
