// Stand-in for the Unity engine (headless): renderers, meshes, cameras, lights, animation, particles, legacy GUI elements, device odds and ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // ---------------------------------------------------------------- renderers

    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public class Renderer : Component
    {
        bool enabledValue = true;
        Material[] shared = new Material[0];
        int instancedFor; // instance id of the renderer the materials were copied for (a clone copies them again)

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
        public int lightmapIndex { get; set; } = -1;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; else shared = (Material[])shared.Clone(); shared[0] = value; instancedFor = 0; }
        }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instancedFor = 0; } }

        /// <summary>As in Unity: the first read copies the shared materials into instances owned by this renderer.</summary>
        public Material material
        {
            get { Instance(); return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterial = value; instancedFor = GetInstanceID(); }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; instancedFor = GetInstanceID(); }
        }

        void Instance()
        {
            if (instancedFor == GetInstanceID()) return;
            instancedFor = GetInstanceID();
            if (shared.Length == 0) shared = new Material[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
            shared = shared.Select(m => m == null ? null : CopyMaterial(m)).ToArray();
        }

        internal static Material CopyMaterial(Material m)
        {
            string n = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)";
            return new Material(m) { name = n, mainTextureOffset = m.mainTextureOffset, mainTextureScale = m.mainTextureScale, renderQueue = m.renderQueue };
        }

        /// <summary>The world box the renderer covers: its local box (mesh, sprite or a unit square) through the transform.</summary>
        public Bounds bounds { get { return Geometry.WorldBounds(transform, LocalBounds()); } }
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

        /// <summary>Seen by an active camera: enabled, on an active object, its box in front of a camera and inside its view.</summary>
        public bool isVisible
        {
            // Unity sets isVisible from what was actually drawn in the last frame, shadow passes
            // and scene view cameras included. This stub works it out anew on each read, as a box
            // test against every active camera whose culling mask has the object's layer.
            get
            {
                if (!enabledValue || destroyed || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                foreach (var cam in Camera.allCameras)
                    if ((cam.cullingMask & (1 << gameObject.layer)) != 0 && cam.Sees(b)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
        internal override Bounds LocalBounds()
        {
            var f = GetComponent<MeshFilter>();
            var m = f != null ? f.sharedMesh : null;
            return m != null ? m.bounds : base.LocalBounds();
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : localBounds; }
        /// <summary>
        /// Unity bakes the skinned pose (bones applied) into the target mesh. This stub copies the
        /// unposed shared mesh and leaves the target untouched when there is no shared mesh.
        /// </summary>
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) sharedMesh.CopyTo(mesh); }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        /// <summary>As in Unity, a new sprite renderer draws with the default sprite material.</summary>
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }; }
        Vector2 sizeValue = Vector2.one;
        bool sizeSet;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get { return sizeSet || sprite == null ? sizeValue : (Vector2)sprite.bounds.size; } set { sizeValue = value; sizeSet = true; } }
        internal override Bounds LocalBounds()
        {
            if (sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
            Bounds b = sprite.bounds;
            if (drawMode != SpriteDrawMode.Simple) b.size = new Vector3(size.x, size.y, 0);
            return b;
        }
    }

    public class MeshFilter : Component
    {
        Mesh sharedValue;
        int instancedFor;
        public Mesh sharedMesh { get { return sharedValue; } set { sharedValue = value; instancedFor = 0; } }
        /// <summary>As in Unity: the first read copies the shared mesh into an instance owned by this filter.</summary>
        public Mesh mesh
        {
            get
            {
                if (instancedFor != GetInstanceID())
                {
                    instancedFor = GetInstanceID();
                    var copy = new Mesh();
                    if (sharedValue != null) { sharedValue.CopyTo(copy); copy.name = sharedValue.name + " Instance"; }
                    sharedValue = copy;
                }
                return sharedValue;
            }
            set { sharedValue = value; instancedFor = GetInstanceID(); }
        }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0], uv2v = new Vector2[0], uv3v = new Vector2[0];
        Color[] cols = new Color[0];
        List<int[]> subs = new List<int[]> { new int[0] };
        public Bounds bounds { get; set; }

        public Mesh() { name = string.Empty; }

        static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

        // reads return copies, as Unity's do; writes take a copy
        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector2[] uv { get { return Copy(uv0); } set { uv0 = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(uv1); } set { uv1 = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(uv2v); } set { uv2v = Copy(value); } }
        public Vector2[] uv4 { get { return Copy(uv3v); } set { uv3v = Copy(value); } }
        public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
        public Color32[] colors32 { get { return cols.Select(c => (Color32)c).ToArray(); } set { cols = value != null ? value.Select(c => (Color)c).ToArray() : new Color[0]; } }
        public int[] triangles
        {
            get { return subs.SelectMany(s => s).ToArray(); }
            set { subs = new List<int[]> { Copy(value) }; }
        }
        public int vertexCount { get { return verts.Length; } }
        public int subMeshCount
        {
            get { return subs.Count; }
            set { while (subs.Count < value) subs.Add(new int[0]); if (value > 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); }
        }
        /// <summary>
        /// Always true in this stub. Unity gives false for a mesh imported without read/write or
        /// one uploaded with markNoLongerReadable.
        /// </summary>
        public bool isReadable { get { return true; } }

        public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
        public void GetVertices(List<Vector3> v) { v.Clear(); v.AddRange(verts); }
        public void SetNormals(List<Vector3> n) { normals = n.ToArray(); }
        public void SetUVs(int channel, List<Vector2> u)
        {
            var a = u.ToArray();
            switch (channel) { case 0: uv0 = a; break; case 1: uv1 = a; break; case 2: uv2v = a; break; default: uv3v = a; break; }
        }
        public void SetColors(List<Color> c) { colors = c.ToArray(); }
        public void SetTriangles(int[] tris, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); subs[submesh] = Copy(tris); }
        public void SetTriangles(List<int> tris, int submesh) { SetTriangles(tris.ToArray(), submesh); }
        /// <summary>
        /// The topology argument is dropped and the indices are stored as a plain index list. Unity
        /// keeps each submesh's topology.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetTriangles(indices, submesh); }
        public int[] GetTriangles(int submesh) { return Copy(subs[submesh]); }
        public int[] GetIndices(int submesh) { return GetTriangles(submesh); }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            verts = new Vector3[0]; norms = new Vector3[0];
            uv0 = new Vector2[0]; uv1 = new Vector2[0]; uv2v = new Vector2[0]; uv3v = new Vector2[0];
            cols = new Color[0]; subs = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Vertex normals: the sum of the face normals around each vertex, normalized.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (var s in subs)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    int a = s[i], b = s[i + 1], c = s[i + 2];
                    if (a >= verts.Length || b >= verts.Length || c >= verts.Length) continue;
                    Vector3 f = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                    n[a] += f; n[b] += f; n[c] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
        /// <summary>
        /// Does nothing in this stub. Unity computes and stores tangents from the normals and first
        /// UV channel.
        /// </summary>
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        /// <summary>
        /// Does nothing here, so the mesh stays readable. In Unity, passing true frees the CPU copy
        /// and later reads of vertex data fail.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }

        internal void CopyTo(Mesh m)
        {
            m.verts = Copy(verts); m.norms = Copy(norms);
            m.uv0 = Copy(uv0); m.uv1 = Copy(uv1); m.uv2v = Copy(uv2v); m.uv3v = Copy(uv3v);
            m.cols = Copy(cols); m.subs = subs.Select(Copy).ToList(); m.bounds = bounds;
        }
    }

    public enum LineAlignment { View, Local, TransformZ = 1 }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public LineAlignment alignment { get; set; }
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, Math.Max(0, value)); } }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, points.Length); Array.Copy(points, positions, n); return n; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        internal override Bounds LocalBounds()
        {
            if (points.Length == 0) return new Bounds();
            var b = new Bounds(points[0], Vector3.zero);
            foreach (var p in points) b.Encapsulate(p);
            return b;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        /// <summary>
        /// Always 0 and Clear below does nothing, since no trail points are recorded. Unity tracks
        /// the points the trail lays down as its object moves.
        /// </summary>
        public int positionCount { get { return 0; } }
        public void Clear() { }
    }

    public enum TextAlignment { Left, Center, Right }

    /// <summary>3D text; in Unity it is a component drawn through a MeshRenderer on the same object.</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public float offsetZ { get; set; }
        public bool richText { get; set; } = true;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    // ---------------------------------------------------------------- legacy GUI elements (drawn on the screen by the GUILayer)

    public class GUIElement : Behaviour
    {
        /// <summary>The element's screen rectangle, in pixels from the bottom left.</summary>
        public virtual Rect GetScreenRect() { return GetScreenRect(null); }
        public virtual Rect GetScreenRect(Camera camera)
        {
            Vector3 p = transform.position;
            return new Rect(p.x * Screen.width, p.y * Screen.height, 0, 0);
        }
        public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(new Vector2(screenPosition.x, screenPosition.y)); }
        /// <summary>
        /// The camera argument is ignored and the hit is tested in plain screen space. Unity maps
        /// the element through that camera's view.
        /// </summary>
        public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }
    }

    /// <summary>A texture placed in viewport space: transform position (0..1) and scale, plus a pixel inset.</summary>
    public class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
        public RectOffset border { get; set; } = new RectOffset();
        public override Rect GetScreenRect(Camera camera)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float w = s.x * Screen.width, h = s.y * Screen.height;
            Rect i = pixelInset;
            return new Rect(p.x * Screen.width - w / 2 + i.x, p.y * Screen.height - h / 2 + i.y, w + i.width, h + i.height);
        }
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Material material { get; set; }
        public Vector2 pixelOffset { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public override Rect GetScreenRect(Camera camera)
        {
            Vector3 p = transform.position;
            int size = fontSize > 0 ? fontSize : 16;
            string[] lines = (text ?? string.Empty).Split('\n');
            // Unity measures the rendered glyphs. This stub guesses the size: half a font size per
            // character of the longest line, and 1.2 font sizes per line times lineSpacing. Two
            // lines "ab" and "abcd" at size 16 give 4 × 16 × 0.5 = 32 wide and 2 × 16 × 1.2 = 38.4
            // high.
            float w = lines.Max(l => l.Length) * size * 0.5f, h = lines.Length * size * 1.2f * lineSpacing;
            float x = p.x * Screen.width + pixelOffset.x, y = p.y * Screen.height + pixelOffset.y;
            int a = (int)anchor;
            x -= (a % 3) * w / 2;           // left, center, right
            y -= (2 - a / 3) * h / 2;       // upper, middle, lower: the anchor point is at y
            return new Rect(x, y, w, h);
        }
    }

    public class GUILayer : Behaviour
    {
        public GUIElement HitTest(Vector3 screenPosition)
        {
            GUIElement hit = null;
            foreach (var go in Runtime.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var e in go.GetComponents<GUIElement>())
                        if (e.enabled && e.HitTest(screenPosition) && (hit == null || e.transform.position.z >= hit.transform.position.z)) hit = e;
            return hit;
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
        public Rect Add(Rect r) { return new Rect(r.x - left, r.y - top, r.width + horizontal, r.height + vertical); }
        public Rect Remove(Rect r) { return new Rect(r.x + left, r.y + top, r.width - horizontal, r.height - vertical); }
    }

    // ---------------------------------------------------------------- cameras and lights

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

    /// <summary>
    /// A camera projects with real math on Screen.width/height: orthographic (orthographicSize is half the view
    /// height) or perspective (fieldOfView is the vertical angle). Camera space is the transform's frame, looking
    /// down +z; z values returned and taken are distances along the view direction.
    /// </summary>
    public class Camera : Behaviour
    {
        float aspectValue = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19215f, 0.30196f, 0.47451f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public TransparencySortMode transparencySortMode { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; }
        public bool hdr { get { return allowHDR; } set { allowHDR = value; } }
        public bool allowMSAA { get; set; } = true;
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        /// <summary>
        /// Always zero in this stub. Unity reports the camera's movement speed taken from the last
        /// frame.
        /// </summary>
        public Vector3 velocity { get { return Vector3.zero; } }

        public float aspect { get { return aspectValue > 0 ? aspectValue : (float)pixelWidth / Math.Max(1, pixelHeight); } set { aspectValue = value; } }
        public void ResetAspect() { aspectValue = -1; }
        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public int pixelWidth { get { return Mathf.RoundToInt(rect.width * Screen.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(rect.height * Screen.height); } }
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }

        static IEnumerable<Camera> Active()
        {
            foreach (var go in Runtime.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.GetComponents<Camera>())
                        if (c.enabled) yield return c;
        }
        /// <summary>The first active camera tagged MainCamera, else the first active camera.</summary>
        public static Camera main { get { var all = Active().ToArray(); return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(); } }
        /// <summary>
        /// Unity's current is the camera being rendered, and null outside rendering callbacks. This
        /// stub gives the active camera with the highest depth at any time.
        /// </summary>
        public static Camera current { get { return Active().OrderBy(c => c.depth).LastOrDefault(); } }
        public static Camera[] allCameras { get { return Active().ToArray(); } }
        public static int allCamerasCount { get { return Active().Count(); } }
        public static int GetAllCameras(Camera[] cameras)
        {
            var all = allCameras;
            int n = Math.Min(all.Length, cameras.Length);
            Array.Copy(all, cameras, n);
            return n;
        }

        /// <summary>
        /// Draws nothing and sends no render callbacks in this stub. Unity renders the camera at
        /// once, with its pre- and post-render messages.
        /// </summary>
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor; clearFlags = other.clearFlags; rect = other.rect; aspectValue = other.aspectValue;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }

        // half sizes of the view at distance z from the camera
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float hh = HalfHeight(c.z), hw = hh * aspect;
            if (hh == 0) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(0.5f + c.x / (2 * hw), 0.5f + c.y / (2 * hh), c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z, hh = HalfHeight(z), hw = hh * aspect;
            return FromCamera(new Vector3((position.x - 0.5f) * 2 * hw, (position.y - 0.5f) * 2 * hh, z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        /// <summary>Some corner of the box lies in front of the camera, within the clip range, and the box meets the view.</summary>
        internal bool Sees(Bounds b)
        {
            Vector3 mn = b.min, mx = b.max;
            float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue, minZ = float.MaxValue, maxZ = float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z);
                Vector3 c = ToCamera(corner);
                float hh = HalfHeight(Math.Max(c.z, nearClipPlane)), hw = hh * aspect;
                minX = Math.Min(minX, c.x / hw); maxX = Math.Max(maxX, c.x / hw);
                minY = Math.Min(minY, c.y / hh); maxY = Math.Max(maxY, c.y / hh);
                minZ = Math.Min(minZ, c.z); maxZ = Math.Max(maxZ, c.z);
            }
            return maxZ >= nearClipPlane && minZ <= farClipPlane && maxX >= -1 && minX <= 1 && maxY >= -1 && minY <= 1;
        }
    }

    public enum LightType { Spot, Directional, Point, Area, Rectangle = 3, Disc }
    public enum LightShadows { None, Hard, Soft }
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; }
        public Texture cookie { get; set; }
        public float cookieSize { get; set; } = 10f;
    }

    // ---------------------------------------------------------------- legacy animation

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

    public class Motion : Object
    {
        public virtual bool isLooping { get { return false; } }
    }

    /// <summary>Clip data is not held (nothing is drawn): a clip has a name, a length and a wrap mode.</summary>
    public class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public Bounds localBounds { get; set; }
        /// <summary>
        /// Always false here. Unity reports true for a clip that holds no curves.
        /// </summary>
        public bool empty { get { return false; } }
        public override bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public AnimationClip() { name = "New Animation"; }
        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).OrderBy(e => e.time).ToArray(); }
        /// <summary>
        /// Does nothing in this stub. Unity poses the object's transforms and properties at that
        /// time of the clip.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
        /// <summary>
        /// Only stretches length to the curve's last key; the curve itself is not stored. Unity
        /// keeps the curve and plays it.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { if (curve != null && curve.length > 0) length = Math.Max(length, curve[curve.length - 1].time); }
        /// <summary>
        /// Does nothing here. Unity removes all curves from the clip.
        /// </summary>
        public void ClearCurves() { }
        public void EnsureQuaternionContinuity() { }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = string.Empty;
        public string stringParameter = string.Empty;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>A curve of keys, evaluated with cubic Hermite segments on the key tangents (as Unity does).</summary>
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> keyList = new List<Keyframe>();
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get { return keyList.ToArray(); } set { keyList = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); } }
        public int length { get { return keyList.Count; } }
        public Keyframe this[int index] { get { return keyList[index]; } }
        /// <summary>
        /// Unity refuses a key whose time already has a key and returns -1. This stub adds it
        /// anyway, so two keys can share a time.
        /// </summary>
        public int AddKey(Keyframe key) { keyList.Add(key); keyList = keyList.OrderBy(k => k.time).ToList(); return keyList.IndexOf(key); }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public void RemoveKey(int index) { keyList.RemoveAt(index); }
        public int MoveKey(int index, Keyframe key) { keyList.RemoveAt(index); return AddKey(key); }
        public float Evaluate(float time)
        {
            if (keyList.Count == 0) return 0f;
            // Outside the key range the end key values are held whatever preWrapMode and
            // postWrapMode say. Unity loops or ping-pongs the curve there when those modes ask for
            // it.
            if (time <= keyList[0].time) return keyList[0].value;
            if (time >= keyList[keyList.Count - 1].time) return keyList[keyList.Count - 1].value;
            int i = 1;
            while (keyList[i].time < time) i++;
            Keyframe a = keyList[i - 1], b = keyList[i];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, s), new Keyframe(timeEnd, valueEnd, s, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value)); }
    }

    /// <summary>
    /// One clip's playback in an Animation. Time runs lazily from game time: a playing state's time is advanced by
    /// (Time.time elapsed) x speed whenever it is read; a Once/Default clip stops and rewinds at its end, Loop wraps,
    /// PingPong bounces, ClampForever holds the last frame.
    /// </summary>
    public class AnimationState
    {
        internal Animation owner;
        float timeValue, syncedAt;
        bool enabledValue;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float speed { get { Sync(); return speedValue; } set { Sync(); speedValue = value; } }
        float speedValue = 1f;
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float time { get { Sync(); return timeValue; } set { Sync(); timeValue = value; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0 ? speed / length : 0f; } set { speed = value * length; } }
        public bool enabled { get { Sync(); return enabledValue; } set { Sync(); enabledValue = value; } }

        internal WrapMode EffectiveWrap
        {
            get
            {
                return wrapMode != WrapMode.Default ? wrapMode : owner != null && owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
            }
        }

        internal void Sync()
        {
            float now = Time.time, dt = now - syncedAt;
            syncedAt = now;
            if (!enabledValue || dt <= 0 || owner == null || !owner.isActiveAndEnabled) return;
            timeValue += dt * speedValue;
            float len = length;
            switch (EffectiveWrap)
            {
                case WrapMode.Loop:
                    if (len > 0 && (timeValue >= len || timeValue < 0)) timeValue = ((timeValue % len) + len) % len;
                    break;
                case WrapMode.PingPong:
                    break; // time keeps running; the pose bounces
                case WrapMode.ClampForever:
                    break;
                default:
                    if ((speedValue >= 0 && timeValue >= len) || (speedValue < 0 && timeValue <= 0))
                    {
                        enabledValue = false;
                        timeValue = 0f;
                    }
                    break;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>(); // Instantiate copies the list and the states, owners pointing to the copy
        AnimationClip clipValue;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }

        List<AnimationState> States { get { return states; } }

        /// <summary>The default clip. With no clip data (nothing set it), one named after the object, 1 s long.</summary>
        public AnimationClip clip
        {
            get { if (clipValue == null) { clipValue = new AnimationClip { name = name }; AddClip(clipValue, clipValue.name); } return clipValue; }
            set { clipValue = value; if (value != null && GetClip(value.name) == null) AddClip(value, value.name); }
        }

        /// <summary>The state of the named clip; a name no clip has yet gets a state of its own (the clip data is not held).</summary>
        public AnimationState this[string name]
        {
            get
            {
                // Unity returns null for a name no clip was added under. This stub makes a state
                // for any non-null name, so lookups never miss.
                var s = States.FirstOrDefault(x => x.name == name);
                if (s == null && name != null)
                {
                    s = new AnimationState { owner = this, clip = new AnimationClip { name = name }, name = name };
                    s.Sync();
                    States.Add(s);
                }
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = States.FirstOrDefault(x => x.name == newName);
            if (s != null) { s.clip = clip; return; }
            s = new AnimationState { owner = this, clip = clip, name = newName };
            s.Sync();
            States.Add(s);
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { States.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { States.RemoveAll(s => s.clip == clip); }
        public int GetClipCount() { return States.Count; }
        public AnimationClip GetClip(string name) { return States.FirstOrDefault(s => s.name == name)?.clip; }

        public bool isPlaying { get { return States.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { var s = States.FirstOrDefault(x => x.name == name); return s != null && s.enabled; }

        public bool Play() { return Play(clip.name, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        /// <summary>Starts the state from its current time (0 after a stop or an end); a playing state goes on.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            if (!isActiveAndEnabled) return false;
            // Unity returns false when no clip has that name. Through the indexer above, this stub
            // makes a state and returns true.
            var s = this[animation];
            foreach (var o in States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer) && o.enabled) { o.enabled = false; o.time = 0; }
            s.weight = 1f;
            s.enabled = true;
            return true;
        }
        /// <summary>
        /// The fade length is ignored, so the switch is immediate. Unity fades weights in and out
        /// over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public void Blend(string animation) { this[animation].enabled = true; }
        public void Blend(string animation, float targetWeight) { var s = this[animation]; s.weight = targetWeight; s.enabled = true; }
        /// <summary>
        /// The fade length is ignored and the weight is set at once. Unity moves the weight toward
        /// targetWeight over fadeLength.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation, targetWeight); }
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            // no queue is kept: when other states still play, the queued one starts where they end
            var s = this[animation];
            float wait = queue == QueueMode.PlayNow ? 0f : States.Where(o => o != s && o.enabled && o.speed > 0).Select(o => (o.length - o.time) / o.speed).DefaultIfEmpty(0f).Max();
            Play(animation, mode);
            // Unity returns a separate queued clone of the state. This stub returns the clip's own
            // state and sets its time negative by the wait, so it reaches zero when the others
            // end. At wait 2 s and speed 1, the time becomes −2.
            s.time = -wait * s.speed;
            return s;
        }
        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }

        /// <summary>Stops every state and rewinds it.</summary>
        public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { var s = States.FirstOrDefault(x => x.name == name); if (s != null) { s.enabled = false; s.time = 0; } }
        public void Rewind() { foreach (var s in States) s.time = 0; }
        public void Rewind(string name) { var s = States.FirstOrDefault(x => x.name == name); if (s != null) s.time = 0; }
        /// <summary>
        /// Does nothing here. Unity applies the current pose of the enabled states right away.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }
        public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }
    }

    // ---------------------------------------------------------------- Mecanim

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }
    public class Avatar : Object
    {
        public bool isValid { get { return true; } }
        public bool isHuman { get { return false; } }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public struct AnimatorStateInfo
    {
        internal int hash, shortHash, tagId;
        internal float normalized, len, spd;
        internal bool looping;
        public int fullPathHash { get { return hash; } }
        public int nameHash { get { return hash; } }
        public int shortNameHash { get { return shortHash; } }
        public int tagHash { get { return tagId; } }
        public float normalizedTime { get { return normalized; } }
        public float length { get { return len; } }
        public float speed { get { return spd; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return looping; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == hash || h == shortHash; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagId; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    /// <summary>
    /// Holds its parameters and the state last played per layer; a state's normalized time runs from game time
    /// (length 1 s, the controller's graph is not held). Triggers stay set until reset (no transition consumes them).
    /// </summary>
    public class Animator : Behaviour
    {
        class LayerState { public int hash; public float startTime; public float startNormalized; }
        Dictionary<int, object> values = new Dictionary<int, object>();
        Dictionary<int, string> parameterNames = new Dictionary<int, string>();
        Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        int ownerId;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized { get { return true; } }
        public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public int layerCount { get { return Math.Max(1, layers.Keys.DefaultIfEmpty(0).Max() + 1); } }
        public bool isHuman { get { return false; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }

        // a clone shares the dictionaries of its original until it writes; give it copies of its own
        void Own()
        {
            if (ownerId == GetInstanceID()) return;
            ownerId = GetInstanceID();
            values = new Dictionary<int, object>(values);
            parameterNames = new Dictionary<int, string>(parameterNames);
            layers = layers.ToDictionary(k => k.Key, k => new LayerState { hash = k.Value.hash, startTime = k.Value.startTime, startNormalized = k.Value.startNormalized });
            layerWeights = new Dictionary<int, float>(layerWeights);
        }

        /// <summary>Unity's hash of a state or parameter name: CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        int Key(string name) { Own(); int h = StringToHash(name); parameterNames[h] = name; return h; }
        T Get<T>(int id) { Own(); return values.TryGetValue(id, out var v) && v is T t ? t : default(T); }
        void Set(int id, object v) { Own(); values[id] = v; }

        public void SetTrigger(string name) { Set(Key(name), true); }
        public void SetTrigger(int id) { Set(id, true); }
        public void ResetTrigger(string name) { Set(Key(name), false); }
        public void ResetTrigger(int id) { Set(id, false); }
        public void SetBool(string name, bool value) { Set(Key(name), value); }
        public void SetBool(int id, bool value) { Set(id, value); }
        public bool GetBool(string name) { return Get<bool>(Key(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { Set(Key(name), value); }
        public void SetInteger(int id, int value) { Set(id, value); }
        public int GetInteger(string name) { return Get<int>(Key(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { Set(Key(name), value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        /// <summary>
        /// Damping is ignored and the value is set at once. Unity eases the parameter toward the
        /// value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(Key(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public bool IsParameterControlledByCurve(string name) { return false; }
        public AnimatorControllerParameter[] parameters { get { return Parameters(); } }
        public int parameterCount { get { Own(); return values.Count; } }
        /// <summary>
        /// Lists only parameters that have been written, typed by the value stored. Unity lists the
        /// controller's parameters with their declared types and defaults.
        /// </summary>
        AnimatorControllerParameter[] Parameters()
        {
            Own();
            return values.Select(p => new AnimatorControllerParameter
            {
                name = parameterNames.TryGetValue(p.Key, out var n) ? n : p.Key.ToString(),
                type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float
            }).ToArray();
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        /// <summary>Enters the state (hash 0: the layer's current one) at normalizedTime; negative infinity: from the start unless already in it.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Own();
            int l = Math.Max(0, layer);
            layers.TryGetValue(l, out var cur);
            int hash = stateNameHash != 0 ? stateNameHash : cur != null ? cur.hash : 0;
            if (float.IsNegativeInfinity(normalizedTime) && cur != null && cur.hash == hash) return; // already in it: it goes on
            layers[l] = new LayerState { hash = hash, startTime = Time.time, startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime };
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, fixedTime); }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateHashName, float transitionDuration) { Play(stateHashName); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
        public void Rebind() { Own(); layers.Clear(); values.Clear(); }
        /// <summary>
        /// Does nothing here, since state time is read from game time. Unity advances the animator
        /// by deltaTime when this is called.
        /// </summary>
        public void Update(float deltaTime) { }
        public void StopPlayback() { }
        public void StartPlayback() { }
        /// <summary>
        /// Always true in this stub. Unity checks the controller for a state with that hash on the
        /// layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) { return true; }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }
        /// <summary>
        /// Only "Base Layer" is known. Unity looks the name up among the controller's layers.
        /// </summary>
        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
        public float GetLayerWeight(int layerIndex) { Own(); return layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { Own(); layerWeights[layerIndex] = weight; }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Own();
            layers.TryGetValue(layerIndex, out var s);
            if (s == null) return new AnimatorStateInfo { len = 1f, spd = 1f };
            float t = s.startNormalized + (Time.time - s.startTime) * speed / 1f;
            return new AnimatorStateInfo { hash = s.hash, shortHash = s.hash, normalized = t, len = 1f, spd = 1f };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        /// <summary>
        /// Always empty here. Unity returns the clips the layer's current state is blending, with
        /// their weights.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
    }

    // ---------------------------------------------------------------- particles

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }
    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }
    public enum GradientMode { Blend, Fixed }

    [Serializable]
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    [Serializable]
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientMode mode { get; set; }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        public Color Evaluate(float time)
        {
            var ck = colorKeys.OrderBy(k => k.time).ToArray();
            var ak = alphaKeys.OrderBy(k => k.time).ToArray();
            float[] ct = ck.Select(k => k.time).ToArray(), at = ak.Select(k => k.time).ToArray();
            return new Color(Sample(ct, ck.Select(k => k.color.r).ToArray(), time), Sample(ct, ck.Select(k => k.color.g).ToArray(), time),
                             Sample(ct, ck.Select(k => k.color.b).ToArray(), time), Sample(at, ak.Select(k => k.alpha).ToArray(), time));
        }
        float Sample(float[] times, float[] values, float t)
        {
            if (times.Length == 0) return 1f;
            if (t <= times[0]) return values[0];
            for (int i = 1; i < times.Length; i++)
                if (t <= times[i])
                    return mode == GradientMode.Fixed ? values[i] : Mathf.Lerp(values[i - 1], values[i], (t - times[i - 1]) / Math.Max(1e-6f, times[i] - times[i - 1]));
            return values[values.Length - 1];
        }
    }

    public partial class ParticleSystem
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get { return curveMax; } set { curveMax = value; } }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
            public float Evaluate(float time) { return Evaluate(time, 1f); }
            public float Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return curveMax != null ? curveMax.Evaluate(time) * curveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoCurves: return Mathf.Lerp(curveMin != null ? curveMin.Evaluate(time) : 0f, curveMax != null ? curveMax.Evaluate(time) : 0f, lerpFactor) * curveMultiplier;
                    default: return constantMax;
                }
            }
            /// <summary>The largest value the curve gives (what the stand-in uses for lifetimes and rates).</summary>
            internal float Max { get { return mode == ParticleSystemCurveMode.Curve || mode == ParticleSystemCurveMode.TwoCurves ? Evaluate(0f) : constantMax; } }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get { return gradientMax; } set { gradientMax = value; } }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
            public Color Evaluate(float time) { return Evaluate(time, 1f); }
            public Color Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(colorMin, colorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient: return gradientMax != null ? gradientMax.Evaluate(time) : Color.white;
                    default: return colorMax;
                }
            }
        }

        public struct Burst
        {
            public float time { get; set; }
            public short minCount { get; set; }
            public short maxCount { get; set; }
            public Burst(float time, short count) : this() { this.time = time; minCount = maxCount = count; }
            public Burst(float time, short minCount, short maxCount) : this() { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }
        }

        // modules are views on the system, as in Unity: a copy in a local variable still sets the system
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.d.duration; } set { ps.d.duration = value; } }
            public bool loop { get { return ps.d.loop; } set { ps.d.loop = value; } }
            public bool prewarm { get { return ps.d.prewarm; } set { ps.d.prewarm = value; } }
            public MinMaxCurve startDelay { get { return ps.d.startDelay; } set { ps.d.startDelay = value; } }
            public float startDelayMultiplier { get { return ps.d.startDelay.constant; } set { ps.d.startDelay.constant = value; } }
            public MinMaxCurve startLifetime { get { return ps.d.startLifetime; } set { ps.d.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return ps.d.startLifetime.constant; } set { ps.d.startLifetime.constant = value; } }
            public MinMaxCurve startSpeed { get { return ps.d.startSpeed; } set { ps.d.startSpeed = value; } }
            public float startSpeedMultiplier { get { return ps.d.startSpeed.constant; } set { ps.d.startSpeed.constant = value; } }
            public MinMaxCurve startSize { get { return ps.d.startSize; } set { ps.d.startSize = value; } }
            public float startSizeMultiplier { get { return ps.d.startSize.constant; } set { ps.d.startSize.constant = value; } }
            public MinMaxCurve startRotation { get { return ps.d.startRotation; } set { ps.d.startRotation = value; } }
            public MinMaxGradient startColor { get { return ps.d.startColor; } set { ps.d.startColor = value; } }
            public MinMaxCurve gravityModifier { get { return ps.d.gravityModifier; } set { ps.d.gravityModifier = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.d.simulationSpace; } set { ps.d.simulationSpace = value; } }
            public float simulationSpeed { get { return ps.d.simulationSpeed; } set { ps.d.simulationSpeed = value; } }
            public ParticleSystemScalingMode scalingMode { get { return ps.d.scalingMode; } set { ps.d.scalingMode = value; } }
            public bool playOnAwake { get { return ps.d.playOnAwake; } set { ps.d.playOnAwake = value; } }
            public int maxParticles { get { return ps.d.maxParticles; } set { ps.d.maxParticles = value; } }
            public ParticleSystemStopAction stopAction { get { return ps.d.stopAction; } set { ps.d.stopAction = value; } }
            public bool useUnscaledTime { get { return ps.d.unscaled; } set { ps.d.unscaled = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.d.emissionEnabled; } set { ps.d.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.d.rateOverTime; } set { ps.d.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return ps.d.rateOverTime.constant; } set { ps.d.rateOverTime.constant = value; } }
            public MinMaxCurve rate { get { return rateOverTime; } set { rateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return ps.d.rateOverDistance; } set { ps.d.rateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return ps.d.rateOverDistance.constant; } set { ps.d.rateOverDistance.constant = value; } }
            public int burstCount { get { return ps.d.bursts.Length; } set { Array.Resize(ref ps.d.bursts, value); } }
            public void SetBursts(Burst[] bursts) { ps.d.bursts = (Burst[])bursts.Clone(); }
            public void SetBursts(Burst[] bursts, int size) { ps.d.bursts = bursts.Take(size).ToArray(); }
            public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, ps.d.bursts.Length); Array.Copy(ps.d.bursts, bursts, n); return n; }
            public void SetBurst(int index, Burst burst) { ps.d.bursts[index] = burst; }
            public Burst GetBurst(int index) { return ps.d.bursts[index]; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.d.shapeEnabled; } set { ps.d.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return ps.d.shapeType; } set { ps.d.shapeType = value; } }
            public float radius { get { return ps.d.shapeRadius; } set { ps.d.shapeRadius = value; } }
            public float angle { get { return ps.d.shapeAngle; } set { ps.d.shapeAngle = value; } }
            public float arc { get { return ps.d.shapeArc; } set { ps.d.shapeArc = value; } }
            public Vector3 scale { get { return ps.d.shapeScale; } set { ps.d.shapeScale = value; } }
            public Vector3 position { get { return ps.d.shapePosition; } set { ps.d.shapePosition = value; } }
            public Vector3 rotation { get { return ps.d.shapeRotation; } set { ps.d.shapeRotation = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.d.colorOverLifetimeEnabled; } set { ps.d.colorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return ps.d.colorOverLifetime; } set { ps.d.colorOverLifetime = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.d.sizeOverLifetimeEnabled; } set { ps.d.sizeOverLifetimeEnabled = value; } }
            public MinMaxCurve size { get { return ps.d.sizeOverLifetime; } set { ps.d.sizeOverLifetime = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem ps;
            internal TextureSheetAnimationModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.d.sheetEnabled; } set { ps.d.sheetEnabled = value; } }
            public int numTilesX { get { return ps.d.tilesX; } set { ps.d.tilesX = value; } }
            public int numTilesY { get { return ps.d.tilesY; } set { ps.d.tilesY = value; } }
        }
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public float remainingLifetime { get; set; }
        public float startLifetime { get; set; }
        public float startSize { get; set; }
        public Color32 startColor { get; set; }
        public float rotation { get; set; }
        public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
    }

    /// <summary>
    /// A particle system's state, run lazily from game time: while playing it emits rateOverTime particles a second
    /// (and its bursts) for `duration` (for ever when looping), each living startLifetime seconds; a stopped system
    /// stays playing until its last particle dies. Particles have no positions (nothing is drawn).
    /// </summary>
    public partial class ParticleSystem : Component
    {
        // the settings the modules show; a class so that Instantiate copies it for the clone
        internal class Data
        {
            public float duration = 5f, simulationSpeed = 1f, shapeRadius = 1f, shapeAngle = 25f, shapeArc = 360f;
            public bool loop = true, prewarm, playOnAwake = true, emissionEnabled = true, shapeEnabled = true, unscaled;
            public bool colorOverLifetimeEnabled, sizeOverLifetimeEnabled, sheetEnabled;
            public int maxParticles = 1000, tilesX = 1, tilesY = 1;
            public MinMaxCurve startDelay = 0f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f, gravityModifier = 0f;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f, sizeOverLifetime = 1f;
            public MinMaxGradient startColor = Color.white, colorOverLifetime = Color.white;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemStopAction stopAction;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public Vector3 shapeScale = Vector3.one, shapePosition, shapeRotation;
            public Burst[] bursts = new Burst[0];
        }
        internal Data d = new Data();

        bool playing, paused, emitting;
        float playTime, clock, syncedAt, emitCarry;
        List<float> deaths = new List<float>(); // each live particle's death, on the system's clock
        int bornId, touchedFor;
        readonly float createdAt;

        public ParticleSystem() { createdAt = Time.time; syncedAt = Time.time; bornId = GetInstanceID(); }

        float Now { get { return d.unscaled ? Time.unscaledTime : Time.time; } }

        // the first touch of an object's system: playOnAwake starts it (at creation, or now for a clone)
        void Touch()
        {
            if (touchedFor == GetInstanceID()) return;
            touchedFor = GetInstanceID();
            deaths = new List<float>(deaths);
            if (bornId != GetInstanceID()) { playing = paused = emitting = false; deaths.Clear(); playTime = clock = 0; syncedAt = Now; }
            if (d.playOnAwake && !playing && gameObject != null && !gameObject.isAsset && gameObject.activeInHierarchy)
            {
                playing = emitting = true;
                playTime = clock = 0;
                syncedAt = bornId == GetInstanceID() ? createdAt : Now;
            }
        }

        void Sync()
        {
            Touch();
            float now = Now, dt = now - syncedAt;
            syncedAt = now;
            if (dt > 0 && playing && !paused && gameObject.activeInHierarchy) Advance(dt * d.simulationSpeed);
        }

        void Advance(float dt)
        {
            // Every delay, lifetime and rate here uses the curve's Max value. Unity draws a value
            // between the two constants or curves for each particle.
            float delay = d.startDelay.Max, t0 = playTime, t1 = playTime + dt;
            if (emitting && d.emissionEnabled)
            {
                float end = d.loop ? float.MaxValue : delay + d.duration;
                float a = Math.Max(t0, delay), b = Math.Min(t1, end);
                if (b > a)
                {
                    emitCarry += d.rateOverTime.Max * (b - a);
                    int n = (int)emitCarry;
                    emitCarry -= n;
                    for (int i = 0; i < n; i++) Spawn(clock + (a - t0) + (b - a) * (i + 1) / n);
                    foreach (var burst in d.bursts)
                    {
                        // a burst fires at its time in every cycle that [a, b) crosses
                        for (float cycle = d.loop ? (float)Math.Floor((a - delay) / d.duration) : 0; ; cycle++)
                        {
                            float at = delay + cycle * d.duration + burst.time;
                            if (at >= b || cycle > 1e6) break;
                            // Each burst always emits maxCount particles. Unity picks a count
                            // between minCount and maxCount each time the burst fires.
                            if (at >= a) for (int k = 0; k < burst.maxCount; k++) Spawn(clock + (at - t0));
                            if (!d.loop) break;
                        }
                    }
                }
                if (!d.loop && t1 >= end) emitting = false;
            }
            playTime = t1;
            clock += dt;
            deaths.RemoveAll(x => x <= clock);
            if (!emitting && deaths.Count == 0) Finish();
        }

        void Spawn(float at)
        {
            if (deaths.Count < d.maxParticles) deaths.Add(at + d.startLifetime.Max);
        }

        void Finish()
        {
            playing = false;
            playTime = 0;
            if (d.stopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
            else if (d.stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
        }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

        // the old (pre-module) properties
        public float duration { get { return d.duration; } }
        public bool loop { get { return d.loop; } set { d.loop = value; } }
        public bool playOnAwake { get { return d.playOnAwake; } set { d.playOnAwake = value; } }
        public float startDelay { get { return d.startDelay.constant; } set { d.startDelay = value; } }
        public float startLifetime { get { return d.startLifetime.constant; } set { d.startLifetime = value; } }
        public float startSpeed { get { return d.startSpeed.constant; } set { d.startSpeed = value; } }
        public float startSize { get { return d.startSize.constant; } set { d.startSize = value; } }
        public float startRotation { get { return d.startRotation.constant; } set { d.startRotation = value; } }
        public Color startColor { get { return d.startColor.color; } set { d.startColor = value; } }
        public float gravityModifier { get { return d.gravityModifier.constant; } set { d.gravityModifier = value; } }
        public float playbackSpeed { get { return d.simulationSpeed; } set { d.simulationSpeed = value; } }
        public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get { return d.simulationSpace; } set { d.simulationSpace = value; } }
        public ParticleSystemScalingMode scalingMode { get { return d.scalingMode; } set { d.scalingMode = value; } }
        public bool enableEmission { get { return d.emissionEnabled; } set { d.emissionEnabled = value; } }
        public float emissionRate { get { return d.rateOverTime.constant; } set { d.rateOverTime = value; } }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

        public bool isPlaying { get { Sync(); return playing && !paused; } }
        public bool isPaused { get { Sync(); return playing && paused; } }
        public bool isStopped { get { Sync(); return !playing; } }
        public bool isEmitting { get { Sync(); return playing && !paused && emitting; } }
        public int particleCount { get { Sync(); return deaths.Count; } }
        public float time
        {
            get { Sync(); return d.loop && d.duration > 0 ? playTime % d.duration : Math.Min(playTime, d.duration); }
            set { Sync(); playTime = value; }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var p in Family(withChildren))
            {
                p.Sync();
                if (p.playing && p.paused) { p.paused = false; continue; }
                if (!p.playing) { p.playTime = 0; p.emitCarry = 0; }
                p.playing = p.emitting = true;
                if (p.d.prewarm && p.d.loop && p.playTime == 0) p.Advance(p.d.duration);
            }
        }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Family(withChildren))
            {
                p.Sync();
                p.emitting = false;
                p.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.deaths.Clear();
                if (p.deaths.Count == 0 && p.playing) p.Finish();
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var p in Family(withChildren)) { p.Sync(); if (p.playing) p.paused = true; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var p in Family(withChildren)) { p.Sync(); p.deaths.Clear(); } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return Family(withChildren).Any(p => { p.Sync(); return p.deaths.Count > 0 || (p.playing && p.emitting); }); }
        /// <summary>Emits count particles now; a system that is not playing starts running to let them live out.</summary>
        public void Emit(int count)
        {
            Sync();
            for (int i = 0; i < count; i++) Spawn(clock);
            if (!playing && deaths.Count > 0) { playing = true; emitting = false; playTime = 0; }
        }
        /// <summary>
        /// Only the lifetime is kept; position, velocity, size and color are dropped. Unity creates
        /// a particle with all of them.
        /// </summary>
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            Sync();
            if (deaths.Count < d.maxParticles) deaths.Add(clock + lifetime);
            if (!playing) { playing = true; emitting = false; playTime = 0; }
        }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var p in Family(withChildren))
            {
                p.Sync();
                if (restart) { p.deaths.Clear(); p.playTime = p.clock = 0; p.emitCarry = 0; }
                p.playing = p.emitting = true;
                p.Advance(t);
                p.paused = p.playing;
            }
        }
        public int GetParticles(Particle[] particles)
        {
            Sync();
            int n = Math.Min(particles.Length, deaths.Count);
            for (int i = 0; i < n; i++) particles[i] = new Particle { position = transform.position, remainingLifetime = deaths[i] - clock, startLifetime = d.startLifetime.Max, startSize = d.startSize.Max, startColor = d.startColor.color };
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            Sync();
            deaths = particles.Take(size).Where(p => p.remainingLifetime > 0).Select(p => clock + p.remainingLifetime).ToList();
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float minParticleSize { get; set; }
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
    }

    /// <summary>The legacy particle emitter: emits (minEmission..maxEmission a second) while `emit` is on; each particle lives maxEnergy seconds.</summary>
    public class ParticleEmitter : Component
    {
        List<float> deaths = new List<float>();
        float syncedAt = Time.time, carry;
        public bool enabled { get; set; } = true;
        public bool emit { get { Sync(); return emitOn; } set { Sync(); emitOn = value; } }
        bool emitOn = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public float emitterVelocityScale { get; set; } = 0.05f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
        public bool useWorldSpace { get; set; }
        public bool rndRotation { get; set; }
        public float angularVelocity { get; set; }
        public float rndAngularVelocity { get; set; }
        public int particleCount { get { Sync(); return deaths.Count; } }

        void Sync()
        {
            float now = Time.time, dt = now - syncedAt;
            syncedAt = now;
            deaths = deaths.Where(x => x > now).ToList();
            if (dt <= 0 || !emitOn || !enabled || !gameObject.activeInHierarchy) return;
            // Emission uses maxEmission and lifetimes use maxEnergy. Unity draws each value at
            // random between the min and max settings.
            carry += maxEmission * dt;
            int n = (int)carry;
            carry -= n;
            for (int i = 0; i < n; i++) deaths.Add(now - dt + dt * (i + 1) / n + maxEnergy);
            deaths = deaths.Where(x => x > now).ToList();
        }
        public void Emit() { Emit(Mathf.RoundToInt(maxEmission)); }
        public void Emit(int count) { Sync(); for (int i = 0; i < count; i++) deaths.Add(Time.time + maxEnergy); }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { Sync(); deaths.Add(Time.time + energy); }
        public void ClearParticles() { Sync(); deaths.Clear(); }
        public void Simulate(float deltaTime) { syncedAt -= deltaTime; Sync(); }
    }

    // ---------------------------------------------------------------- shared geometry

    internal static class Geometry
    {
        /// <summary>The axis-aligned world box around a local box seen through a transform (position, rotation, lossy scale).</summary>
        public static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            Vector3 c = t.position + r * Vector3.Scale(local.center, s);
            Vector3 e = Vector3.Scale(local.extents, s);
            Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
            var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(c, ext * 2f);
        }
    }

    // ---------------------------------------------------------------- editor helpers, assets, settings, devices

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
    }

    /// <summary>A data asset; CreateInstance sends it Awake and OnEnable, as Unity does.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
            return t != null ? CreateInstance(t) : null;
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            foreach (var m in new[] { "Awake", "OnEnable" })
            {
                var mi = type.GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try { mi?.Invoke(so, null); }
                catch (System.Reflection.TargetInvocationException e) { Runtime.Report(e.InnerException ?? e, type.Name + "." + m); }
            }
            return so;
        }
        public void SetDirty() { }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public static class QualitySettings
    {
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 3;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
        public static void IncreaseLevel() { SetQualityLevel(level + 1); }
        public static void IncreaseLevel(bool applyExpensiveChanges) { IncreaseLevel(); }
        public static void DecreaseLevel() { SetQualityLevel(level - 1); }
        public static void DecreaseLevel(bool applyExpensiveChanges) { DecreaseLevel(); }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static float shadowDistance { get; set; } = 150f;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static bool softParticles { get; set; }
        public static int maximumLODLevel { get; set; }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }
    public enum iOSActivityIndicatorStyle { DontShow = -1, WhiteLarge, White, Gray }
    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large, InversedLarge, Small, InversedSmall }

    /// <summary>The handheld device: vibration and full-screen movies print what they would do; no time passes for a movie.</summary>
    public static class Handheld
    {
        public static bool use32BitDisplayBuffer { get; set; } = true;
        public static void Vibrate() { Runtime.Log.WriteLine("vibrate"); }
        public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Runtime.Log.WriteLine("movie: " + path);
            return true;
        }
        public static void SetActivityIndicatorStyle(iOSActivityIndicatorStyle style) { }
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static int GetActivityIndicatorStyle() { return -1; }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static void ClearShaderCache() { }
    }

    /// <summary>A movie with no frames: it plays for `duration` seconds of game time.</summary>
    public class MovieTexture : Texture
    {
        float startedAt = -1, position;
        public AudioClip audioClip { get; set; }
        public bool loop { get; set; }
        public float duration { get; set; } = 1f;
        public bool isReadyToPlay { get { return true; } }
        public bool isPlaying
        {
            get
            {
                if (startedAt < 0) return false;
                if (!loop && position + Time.time - startedAt >= duration) { startedAt = -1; position = 0; return false; }
                return true;
            }
        }
        public void Play() { if (startedAt < 0) startedAt = Time.time; }
        public void Pause() { if (startedAt >= 0) { position += Time.time - startedAt; startedAt = -1; } }
        public void Stop() { startedAt = -1; position = 0; }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    /// <summary>There is no camera on this machine: no devices; a texture that is never playing.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }
        public string deviceName { get; set; } = string.Empty;
        public float requestedFPS { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying { get { return false; } }
        public bool didUpdateThisFrame { get { return false; } }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public WebCamTexture() { width = height = 16; }
        public WebCamTexture(string deviceName) : this() { this.deviceName = deviceName; }
        public WebCamTexture(int requestedWidth, int requestedHeight) : this() { this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) : this(deviceName) { this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight; this.requestedFPS = requestedFPS; }
        public void Play() { }
        public void Pause() { }
        public void Stop() { }
        public Color GetPixel(int x, int y) { return Color.black; }
        public Color[] GetPixels() { return new Color[width * height]; }
        public Color32[] GetPixels32() { return new Color32[width * height]; }
    }

    /// <summary>There is no microphone on this machine.</summary>
    public static class Microphone
    {
        public static string[] devices { get { return new string[0]; } }
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) { return null; }
        public static void End(string deviceName) { }
        public static bool IsRecording(string deviceName) { return false; }
        public static int GetPosition(string deviceName) { return 0; }
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = maxFreq = 0; }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, Social, Search }

    /// <summary>The on-screen keyboard: opening it prints a line; it holds the text until a script closes it.</summary>
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }
        public static bool hideInput { get; set; }
        public static bool isSupported { get { return Application.isMobilePlatform; } }
        public static bool visible { get; private set; }
        public static Rect area { get { return new Rect(); } }
        public string text { get; set; }
        public bool active { get { return statusValue == Status.Visible; } set { statusValue = value ? Status.Visible : Status.LostFocus; visible = value; } }
        public bool done { get { return statusValue == Status.Done; } }
        public bool wasCanceled { get { return statusValue == Status.Canceled; } }
        public Status status { get { return statusValue; } }
        public int characterLimit { get; set; }
        public bool canGetSelection { get { return false; } }
        public TouchScreenKeyboardType type { get; private set; }
        Status statusValue = Status.Visible;

        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, string.Empty); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, string.Empty); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, string.Empty); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, string.Empty); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, string.Empty); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            Runtime.Log.WriteLine("keyboard: " + text);
            visible = true;
            return new TouchScreenKeyboard { text = text ?? string.Empty, type = keyboardType };
        }
    }

    /// <summary>Java calls on a machine with no Java VM behind them: they do nothing and answer default values.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public string className { get; private set; }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void SetStatic<T>(string fieldName, T val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;
        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) { return null; }
    }
    public class AndroidJavaRunnable { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>
        /// Any name is accepted and true is returned. Unity returns false unless the name is an
        /// exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return floats.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return floats.Remove(name); }
        /// <summary>
        /// Always empty here. Unity returns the mixer's groups whose path matches subPath.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }
    }
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }
    public enum Gender { Male, Female, Unknown }

    /// <summary>Analytics with no service behind them: events are written to the engine log.</summary>
    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }
        public static bool deviceStatsEnabled { get; set; }
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Runtime.Log.WriteLine("analytics: " + customEventName);
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Runtime.Log.WriteLine("analytics: " + customEventName + (eventData == null ? string.Empty : " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value))));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position) { return CustomEvent(customEventName); }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserId(string userId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserBirthYear(int birthYear) { return AnalyticsResult.Ok; }
        public static AnalyticsResult FlushEvents() { return AnalyticsResult.Ok; }
    }
}
