// Stand-in for Unity's rendering objects (renderers, meshes, materials, shaders, textures, text meshes): they hold values, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        // Shaders of this project that declare neither a main colour nor a main texture.
        private static readonly HashSet<string> withoutMainProperties = new HashSet<string> { "CustomMobile/VertexColor" };

        internal readonly HashSet<string> properties = new HashSet<string>();

        /// <summary>
        /// Any name gives a shader, made and cached on first use, while Unity returns null for a
        /// shader it cannot find. Every name except the one listed above gets _Color and _MainTex.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!loaded.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                if (!withoutMainProperties.Contains(name))
                {
                    shader.properties.Add("_Color");
                    shader.properties.Add("_MainTex");
                }
                loaded[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public bool HasProperty(string propertyName) => shader != null && shader.properties.Contains(propertyName);

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : (propertyName == "_Color" ? Color.white : Color.clear);
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return textureOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }

        public void SetTextureOffset(string propertyName, Vector2 value) { textureOffsets[propertyName] = value; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Coordinates wrap around, as with Unity's default Repeat wrap mode.
        public Color GetPixel(int x, int y) => pixels[Wrap(y, height) * width + Wrap(x, width)];
        public void SetPixel(int x, int y, Color color) { pixels[Wrap(y, height) * width + Wrap(x, width)] = color; }

        private static int Wrap(int v, int n) => ((v % n) + n) % n;
    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];

        /// <summary>
        /// Every mesh reports itself readable here, while in Unity this is false for meshes
        /// imported without read/write access.
        /// </summary>
        public bool isReadable => true;
        public int vertexCount => m_Vertices.Length;
        public Bounds bounds { get; set; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); RecalculateBounds(); } }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

        // Like Unity: the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Mesh = m_Mesh != null ? Instantiate(m_Mesh) : new Mesh();
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public class Renderer : Behaviour
    {
        private Material[] m_Materials = new Material[0];
        private bool m_Instanced;

        public int sortingOrder;

        // Nothing is batched statically in the stand-in.
        public bool isPartOfStaticBatch => false;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; m_Instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = false; }
        }

        // Like Unity: the first read gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { return materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; m_Instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot argument is ignored and the sprite keeps no pivot, while Unity stores it on
        /// the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public float characterSize = 1f;
    }
}
