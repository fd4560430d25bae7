// Stand-in for the Unity engine's rendering types: plain holders of the values set on them; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Any camera found is returned, unlike Unity, which returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public static Camera current => main;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public int passesSet;

        Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            values = new Dictionary<string, object>(source.values);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public bool HasProperty(string name) => values.ContainsKey(name);
        public bool HasProperty(int id) => HasProperty(Shader.NameOf(id));
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.NameOf(id), value);
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public Color GetColor(int id) => GetColor(Shader.NameOf(id));
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(Shader.NameOf(id), value);
        public Texture GetTexture(string name) => values.TryGetValue(name, out var v) ? (Texture)v : null;
        public Texture GetTexture(int id) => GetTexture(Shader.NameOf(id));
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public Vector4 GetVector(string name) => values.TryGetValue(name, out var v) ? (Vector4)v : Vector4.zero;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetMatrix(string name, Matrix4x4 value) => values[name] = value;
        public void SetMatrix(int id, Matrix4x4 value) => SetMatrix(Shader.NameOf(id), value);
        public Matrix4x4 GetMatrix(int id) => values.TryGetValue(Shader.NameOf(id), out var v) ? (Matrix4x4)v : Matrix4x4.identity;
        /// <summary>
        /// Only counts the call and returns true, unlike Unity, which sets up the pass for drawing.
        /// </summary>
        public bool SetPass(int pass) { passesSet++; return true; }
    }

    public class Shader : Object
    {
        static readonly List<string> ids = new List<string>();

        /// <summary>
        /// Any name gives a new shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name))
                ids.Add(name);
            return ids.IndexOf(name);
        }

        internal static string NameOf(int id) => ids[id];
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
        Color32[] _colors = new Color32[0];
        List<int[]> submeshes = new List<int[]> { new int[0] };
        public bool isReadable = true;
        public Bounds bounds;

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public Vector3[] vertices { get => Copy(_vertices); set => _vertices = Copy(value); }
        public Vector3[] normals { get => Copy(_normals); set => _normals = Copy(value); }
        public Vector2[] uv { get => Copy(_uv); set => _uv = Copy(value); }
        public Vector2[] uv2 { get => Copy(_uv2); set => _uv2 = Copy(value); }
        public Color32[] colors32 { get => Copy(_colors); set => _colors = Copy(value); }
        public Color[] colors { get => System.Array.ConvertAll(_colors, c => (Color)c); set => _colors = System.Array.ConvertAll(value ?? new Color[0], c => (Color32)c); }
        public int[] triangles { get => GetTriangles(0); set { subMeshCount = 1; SetTriangles(value, 0); } }
        public int vertexCount => _vertices.Length;

        public int subMeshCount
        {
            get => submeshes.Count;
            set
            {
                while (submeshes.Count < value) submeshes.Add(new int[0]);
                if (submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value);
            }
        }

        public int[] GetTriangles(int submesh) => Copy(submeshes[submesh]);
        public void SetTriangles(int[] triangles, int submesh) => submeshes[submesh] = Copy(triangles);

        public void Clear(bool keepVertexLayout = true)
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _uv2 = new Vector2[0];
            _colors = new Color32[0];
            submeshes = new List<int[]> { new int[0] };
        }

        public void UploadMeshData(bool markNoLongerReadable) => isReadable = !markNoLongerReadable;
        /// <summary>
        /// Normals become zero vectors, one per vertex, unlike Unity, which computes them from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() => _normals = new Vector3[_vertices.Length];
        public void RecalculateBounds() { }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set
            {
                if (sharedMaterials.Length == 0)
                    sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
            }
        }

        bool instanced;
        /// <summary>
        /// Returns the shared material itself, unlike Unity, which hands out a copy for this
        /// renderer on first access.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    instanced = true;
                    sharedMaterials = System.Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
                }
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTextureFormat format;
        public Color clearedTo;
        public int meshesDrawn;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }
    }

    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Default = 7 }

    public class Cubemap : Texture
    {
    }

    public static class GL
    {
        /// <summary>
        /// Only records the color on the active texture and resets its draw count, unlike Unity,
        /// which clears the depth and color of the active target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            if (clearColor && RenderTexture.active != null)
            {
                RenderTexture.active.clearedTo = backgroundColor;
                RenderTexture.active.meshesDrawn = 0;
            }
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing and ignores the matrix and material index; it only counts a draw on the
        /// active texture.
        /// </summary>
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex)
        {
            if (RenderTexture.active != null)
                RenderTexture.active.meshesDrawn++;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only OnEnable is sent, unlike Unity, which also sends Awake on creation.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => Enable(new T());

        internal static T Enable<T>(T asset) where T : ScriptableObject
        {
            try
            {
                Component.Methods(asset.GetType(), "OnEnable").FirstOrDefault(m => m.GetParameters().Length == 0)?.Invoke(asset, null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return asset;
        }
    }

    public static class LayerMask
    {
        // The engine's built-in layers, then the game's own user layers from its project settings.
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "RoadCollision", "JumpTrigger" };

        public static int NameToLayer(string name) => layers.IndexOf(name);
    }
}
