/*
 * Makes each child's grandchildren share one material. The first grandchild's renderer material is
 * stored in bgMaterials at that child's index and assigned to its siblings. The instance is
 * published through CurrentInstance from Awake until OnDestroy.
 */
using UnityEngine;

public class BgControler : MonoBehaviour
{
    [System.NonSerialized]
    public Material[] bgMaterials;
    public bool bypass = false;
    Transform trans;

    void Awake()
    {
        CurrentInstance = this;
        Init();
    }
    void OnDestroy()
    {
        CurrentInstance = null;
    }
    public void Init()
    {
        trans = transform;
        if (bypass)
        {
            // With bypass set, bgMaterials stays null unless it is assigned elsewhere.
            return;
        }
        bgMaterials = new Material[trans.childCount];
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform t = trans.GetChild(i);
            for (int j = 0; j < t.childCount; j++)
            {
                Transform t1 = t.GetChild(j);
                if (j == 0)
                {
                    // Reading .material gives this renderer its own material copy, which its
                    // siblings then share.
                    bgMaterials[i] = t1.GetComponent<MeshRenderer>().material;
                }
                else
                {
                    t1.GetComponent<MeshRenderer>().material = bgMaterials[i];
                }
            }
        }
    }

    public static BgControler CurrentInstance;
}
