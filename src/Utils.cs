/*
 * Static helpers for Unity objects: recursive layer assignment, resetting a local transform,
 * adding a renderer with a shared material, and an in-place array shuffle.
 */
using UnityEngine;

public static class Utils
{
    public static void SetLayerRecursive(Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayerRecursive(trans.GetChild(i), layer);
        }
    }

    public static void ResetTransform(Transform trans)
    {
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
    }

    public static MeshRenderer AddMeshRenderer(GameObject go, Material material)
    {
        MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = material;
        return meshRenderer;
    }

    public static void Randomize<T>(this T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            // This is a Fisher–Yates shuffle. Random.Range's int upper bound is exclusive, so j
            // covers 0 to i inclusive, which makes every ordering equally likely.
            int j = Random.Range(0, i + 1);
            T tmp = array[i];
            array[i] = array[j];
            array[j] = tmp;
        }
    }
}
