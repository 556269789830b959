/*
 * Scrolls one material vertically across several renderers. Awake takes the first renderer's
 * material instance and assigns it to the rest, Update advances its V offset by speed per second,
 * and OnDestroy destroys that instance.
 */
using UnityEngine;

public class WaterUVAnim : MonoBehaviour
{
    public Material waterSharedMaterial;
    public Renderer[] renderers;
    public float speed;

    private Vector2 uvV2;
    private Material materialInstance;

    void Awake()
    {
        uvV2 = Vector2.zero;

        for (int i = 0; i < renderers.Length; i++)
        {
            if (materialInstance == null)
            {
                materialInstance = renderers[i].material;
            }
            else
            {
                renderers[i].material = materialInstance;
            }
        }
        materialInstance.mainTextureOffset = uvV2;
    }

    // Update is called once per frame
    void Update()
    {
        // With speed 0.5 the offset grows by 0.5 each second.
        uvV2.y += speed * Time.deltaTime;
        materialInstance.mainTextureOffset = uvV2;
    }

    void OnDestroy()
    {
        Destroy(materialInstance);
    }
}
