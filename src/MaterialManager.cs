/*
 * Converts renderers that use plain colored or untextured materials to one shared vertex-color
 * material. It copies each mesh and bakes the material's color, or texture samples taken at the
 * vertex UVs, into per-vertex colors. Initialize creates SharedMaterial and subscribes to the
 * level-load event; the initialized flag makes it run once, from Awake or from the Instance
 * getter. ConvertMaterials handles renderers under SceneElementFbx objects, and
 * ConvertObjectsToOneMaterial first filters a given list by shader and batching state. Both paths
 * then call GetColorizedMesh, ReplaceMesh and assign SharedMaterial.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
    private static MaterialManager _instance;

    /// <summary>
    /// The single material assigned to every converted renderer, so all converted objects share it.
    /// </summary>
    public Material SharedMaterial { get; private set; }
    /// <summary>
    /// Set after each level load to whether a MaterialChanger exists in the scene at that moment.
    /// </summary>
    public bool SkinnedMeshesPrepared { get; private set; }
    private bool initialized;

    /// <summary>
    /// Initializes the found instance if Awake has not run yet, so early callers still get a ready
    /// SharedMaterial.
    /// </summary>
    public static MaterialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MaterialManager>();
            }

            if (!_instance.initialized)
            {
                _instance.Initialize();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        if (!initialized)
        {
            Initialize();
        }
    }

    /// <summary>
    /// Needs LevelManager.Instance to exist. Because the flag is checked by both Awake and the
    /// getter, the event handler is subscribed only once.
    /// </summary>
    private void Initialize()
    {
        SharedMaterial = new Material(Shader.Find("CustomMobile/VertexColor"));
        LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoadIsDone;
        initialized = true;
    }

    public void ConvertMaterials()
    {
        PrepareFbxSceneElements();
    }

    /// <summary>
    /// The event's integer argument is ignored.
    /// </summary>
    private void HandleOnLevelLoadIsDone(int unused)
    {
        MaterialChanger foundMaterialChanger = FindObjectOfType<MaterialChanger>();
        SkinnedMeshesPrepared = foundMaterialChanger != null;
    }

    private void PrepareFbxSceneElements()
    {
        SceneElementFbx[] fbxSceneElements = FindObjectsOfType<SceneElementFbx>();
        foreach (SceneElementFbx fbxSceneElement in fbxSceneElements)
        {
            Renderer[] renderers = fbxSceneElement.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                Mesh colorizedMesh = GetColorizedMesh(renderer);
                if (colorizedMesh == null)
                {
                    continue;
                }

                ReplaceMesh(renderer, colorizedMesh);
                renderer.material = SharedMaterial;
            }
        }
    }

    /// <summary>
    /// Skips renderers under a Brick, static-batched ones and any with more than one material. The
    /// two textured shaders qualify only without a main texture, so their vertex color comes from
    /// the material color.
    /// </summary>
    public void ConvertObjectsToOneMaterial(Renderer[] renderers)
    {
        foreach (Renderer renderer in renderers)
        {
            if (renderer.GetComponentInParent<Brick>() != null)
            {
                continue;
            }

            if (!renderer.isPartOfStaticBatch && renderer.materials.Length == 1)
            {
                if (renderer.material.shader.name == "Mobile/Diffuse(Color-mat)" ||
                    renderer.material.shader.name == "CustomMobile/Col (Diffuse)" ||
                    ((renderer.material.shader.name == "Standard") && renderer.material.mainTexture == null) ||
                    ((renderer.material.shader.name == "CustomMobile/Tex+Col (Diffuse)") && renderer.material.mainTexture == null))
                {
                    Mesh colorizedMesh = GetColorizedMesh(renderer);
                    if (colorizedMesh == null)
                    {
                        continue;
                    }

                    ReplaceMesh(renderer, colorizedMesh);
                    renderer.material = SharedMaterial;
                }
            }
        }
    }

    /// <summary>
    /// Returns null if the material has neither _Color nor _MainTex, if no mesh is found on a
    /// SkinnedMeshRenderer or MeshFilter, or if the mesh is not readable, since its vertex data
    /// cannot be read.
    /// </summary>
    private static Mesh GetColorizedMesh(Renderer renderer)
    {
        if (renderer.material == null || (!renderer.material.HasProperty("_Color") && !renderer.material.HasProperty("_MainTex")))
        {
            return null;
        }

        SkinnedMeshRenderer skinnedMeshRenderer = renderer as SkinnedMeshRenderer;
        MeshFilter meshFilter = renderer.GetComponent<MeshFilter>();
        Mesh mesh = skinnedMeshRenderer ? skinnedMeshRenderer.sharedMesh : meshFilter ? meshFilter.sharedMesh : null;
        if (mesh == null)
        {
            return null;
        }
        if (!mesh.isReadable)
        {
            Debug.LogWarning(renderer.gameObject.name + ": mesh is not readable, cannot prepare batching!");
            return null;
        }

        // Works on a copy so the source shared mesh stays unchanged.
        Mesh newMesh = Instantiate(mesh);
        Color[] colors = new Color[mesh.vertexCount];

        // Only a Texture2D main texture is sampled; any other type uses the color path. Example:
        // for a 256x256 texture, uv (0.5, 0.25) reads pixel (128, 64).
        Texture2D tex = renderer.material.HasProperty("_MainTex") ? renderer.material.mainTexture as Texture2D : null;
        if (tex)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                int x = (int)(newMesh.uv[i].x * tex.width);
                int y = (int)(newMesh.uv[i].y * tex.height);
                colors[i] = tex.GetPixel(x, y);
            }
        }
        else
        {
            Color color = renderer.material.color;
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = color;
            }

            newMesh.colors = colors;
        }

        newMesh.colors = colors;
        return newMesh;
    }

    /// <summary>
    /// Uses the same lookup order as GetColorizedMesh; a renderer with neither a
    /// SkinnedMeshRenderer nor a MeshFilter is left unchanged.
    /// </summary>
    private static void ReplaceMesh(Renderer renderer, Mesh newMesh)
    {
        SkinnedMeshRenderer skinnedMeshRenderer = renderer as SkinnedMeshRenderer;
        if (skinnedMeshRenderer)
        {
            skinnedMeshRenderer.sharedMesh = newMesh;
        }
        else
        {
            MeshFilter meshFilter = renderer.GetComponent<MeshFilter>();
            if (meshFilter)
            {
                meshFilter.sharedMesh = newMesh;
            }
        }
    }
}
