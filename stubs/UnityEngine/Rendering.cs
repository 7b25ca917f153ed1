// Stand-in for the Unity engine: renderers, meshes, materials, shaders, textures, lights, cameras, particles and gizmos (plain records, no rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        static void HostReset() { s_Found.Clear(); }
        /// <summary>
        /// Unity's Shader.Find returns null for a name that matches no shader; this stub makes and
        /// caches a shader for any name, so a lookup never fails.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Found.TryGetValue(name, out s) || !s) s_Found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value;
        }

        T Get<T>(string key, T fallback) { object v; return m_Values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
        public void SetInt(string name, int value) { m_Values[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return Get(name, default(Color)); }
        public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Mesh() { }
        public Mesh(Mesh source) { name = source.name; vertices = (Vector3[])source.vertices.Clone(); triangles = (int[])source.triangles.Clone(); }
    }

    // mesh gives this filter its own copy of the shared mesh on first read, as in Unity.
    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        int m_OwnedBy; // the instance id whose own copy m_Mesh is (a clone has another id, so it copies again)
        public Mesh sharedMesh { set { m_Mesh = value; m_OwnedBy = 0; } }
        public Mesh mesh
        {
            get
            {
                if (m_OwnedBy != GetInstanceID()) { m_Mesh = m_Mesh ? new Mesh(m_Mesh) { name = m_Mesh.name + " Instance" } : new Mesh(); m_OwnedBy = GetInstanceID(); }
                return m_Mesh;
            }
            set { m_Mesh = value; m_OwnedBy = GetInstanceID(); }
        }
    }

    // materials gives this renderer its own copies of the shared materials on first read, as in Unity.
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        int m_OwnedBy; // the instance id whose own copies m_Materials are (a clone has another id, so it copies again)
        public bool enabled = true;
        public bool receiveShadows = true;
        public bool useLightProbes = true;

        public Material[] sharedMaterials { set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_OwnedBy = 0; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } }
        public Material[] materials
        {
            get
            {
                if (m_OwnedBy != GetInstanceID())
                {
                    m_Materials = Array.ConvertAll(m_Materials, m => m ? new Material(m) { name = m.name + " (Instance)" } : null);
                    m_OwnedBy = GetInstanceID();
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; m_OwnedBy = GetInstanceID(); }
        }
        // A renderer without any material gets a default one on first read.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) { m_Materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } }; m_OwnedBy = GetInstanceID(); }
                return materials[0];
            }
            set
            {
                var all = materials;
                if (all.Length == 0) all = new Material[1];
                all[0] = value;
                materials = all;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public int applyCount;

        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
        /// <summary>
        /// Unity's GetPixel follows the texture's wrap mode, which defaults to Repeat; this stub
        /// always clamps, so for example x = width reads the last column rather than the first.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return default(Color);
            x = Math.Min(Math.Max(x, 0), width - 1); y = Math.Min(Math.Max(y, 0), height - 1);
            return m_Pixels[y * width + x];
        }
        /// <summary>
        /// Unity's Apply uploads the pixels to the GPU; here it only counts the calls.
        /// </summary>
        public void Apply() { applyCount++; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is dropped; a Unity RenderTexture keeps it in its depth property.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public static class Graphics
    {
        public struct BlitCall
        {
            public Texture source;
            public RenderTexture dest;
            public Material material;
        }

        // The last Graphics.Blit (stand-in only), and how many there were.
        public static BlitCall lastBlit;
        public static int blitCount;
        static void HostReset() { lastBlit = default(BlitCall); blitCount = 0; }

        /// <summary>
        /// pass is ignored and nothing is drawn; Unity runs the material's shader (all passes when
        /// pass is -1) into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            lastBlit = new BlitCall { source = source, dest = dest, material = mat };
            blitCount++;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Renders one frame by hand: the camera's enabled image effects each get OnRenderImage(source, destination)
        // in order, the last one writing to targetTexture (null: the screen).
        public void Render()
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var effects = new List<(MonoBehaviour mb, System.Reflection.MethodInfo m)>();
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                var m = mb.GetType().GetMethod("OnRenderImage", flags, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                if (m != null && mb.isActiveAndEnabled) effects.Add((mb, m));
            }
            // Unity hands the effects textures the size of the camera's image holding the rendered
            // frame; here the source and each intermediate destination are new 1×1 textures with
            // no rendered content.
            var source = new RenderTexture(1, 1, 24);
            for (int i = 0; i < effects.Count; i++)
            {
                var destination = i == effects.Count - 1 ? targetTexture : new RenderTexture(1, 1, 24);
                try { effects[i].m.Invoke(effects[i].mb, new object[] { source, destination }); }
                catch (System.Reflection.TargetInvocationException e) { EngineHost.Exceptions.Add(e.InnerException); Debug.LogException(e.InnerException); }
                source = destination;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public int playCount;

        public void Play(bool withChildren = true) { playCount++; }
        /// <summary>
        /// Stop is empty here; in Unity it stops the system emitting, and with withChildren its
        /// child systems too.
        /// </summary>
        public void Stop(bool withChildren = true) { }
    }

    // The legacy particle emitter: Emit calls are counted.
    public class ParticleEmitter : Component
    {
        public float minEmission = 50f;
        public float maxEmission = 50f;
        public int emitCount;

        /// <summary>
        /// Unity's legacy Emit() emits a random count between minEmission and maxEmission; this
        /// stub always adds their rounded mean, so 10 and 20 add 15 each call.
        /// </summary>
        public void Emit() { emitCount += (int)Math.Round((minEmission + maxEmission) / 2f); }
    }

    // Draw calls are recorded in Gizmos.calls (stand-in only).
    public static class Gizmos
    {
        public struct Call
        {
            public string kind;
            public Vector3 center;
            public float radius;
            public Color color;
        }

        public static readonly List<Call> calls = new List<Call>();
        public static Color color = Color.white;
        static void HostReset() { calls.Clear(); color = Color.white; }

        static void Add(string kind, Vector3 center, float radius) { calls.Add(new Call { kind = kind, center = center, radius = radius, color = color }); }
        public static void DrawWireSphere(Vector3 center, float radius) { Add("WireSphere", center, radius); }
    }
}
