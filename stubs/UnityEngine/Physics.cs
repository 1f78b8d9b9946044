// Stand-in for the Unity engine's physics (headless): colliders, rigidbodies, ray and overlap tests on the colliders' world bounds, trigger messages; no dynamics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    [Serializable]
    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>Layer names beyond the built-in ones (the project's tag manager); set by whoever builds the scenes.</summary>
        public static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        public static string LayerToName(int layer)
        {
            if (Names.TryGetValue(layer, out var n)) return n;
            return layer >= 0 && layer < builtIn.Length ? builtIn[layer] : string.Empty;
        }
        public static int NameToLayer(string layerName)
        {
            foreach (var kv in Names) if (kv.Value == layerName) return kv.Key;
            int i = Array.IndexOf(builtIn, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
    }
    public class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
        public float friction { get; set; } = 0.4f;
    }

    // ---------------------------------------------------------------- 3D colliders

    public class Collider : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger { get; set; }
        /// <summary>
        /// The getter hands back the same object as sharedMaterial, unlike Unity, which gives this
        /// collider its own copy of a shared material when material is read.
        /// </summary>
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get { return material; } set { material = value; } }
        public float contactOffset { get; set; } = 0.01f;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>The collider's world box: its local shape through the transform.</summary>
        public Bounds bounds { get { return Geometry.WorldBounds(transform, LocalBounds()); } }
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }
        internal bool Live { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!Live) return false;
            return Physics.Hit(this, ray, maxDistance, out hitInfo);
        }
        /// <summary>
        /// Both methods give the nearest point on the axis-aligned world box, unlike Unity's
        /// ClosestPoint, which follows the collider's real shape, so a point near a sphere's box
        /// corner lands on that corner.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds()
        {
            // the radius scales with the largest axis of the transform's scale
            Vector3 s = transform.lossyScale;
            float m = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 d = new Vector3(s.x == 0 ? 0 : m / Math.Abs(s.x), s.y == 0 ? 0 : m / Math.Abs(s.y), s.z == 0 ? 0 : m / Math.Abs(s.z)) * (2 * radius);
            return new Bounds(center, d);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds LocalBounds()
        {
            float d = 2 * radius, h = Math.Max(height, d);
            return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override Bounds LocalBounds()
        {
            var m = sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh;
            return m != null ? m.bounds : base.LocalBounds();
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        bool sleeping;
        /// <summary>
        /// The transform moves at once, whereas Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        // forces change the velocity; nothing integrates it (no dynamics)
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { velocity += Delta(force, mode); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Delta(torque, mode); }
        /// <summary>
        /// The body is empty here, so the rigidbody's velocity does not change, unlike Unity, which
        /// pushes the body away from the explosion point.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
        Vector3 Delta(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Vector3 barycentricCoordinate { get; set; }
        public Vector2 textureCoord { get; set; }
        public Vector2 textureCoord2 { get; set; }
        /// <summary>
        /// This is always -1 in this stub, and the barycentric and texture coordinates stay zero,
        /// unlike Unity, which fills them in when a mesh collider is hit.
        /// </summary>
        public int triangleIndex { get { return -1; } }
    }

    /// <summary>
    /// This struct has no members here, unlike Unity's Collision class, which carries the other
    /// collider, the contacts and the relative velocity.
    /// </summary>
    public struct Collision { }

    /// <summary>
    /// Queries test rays and points against each live collider's world bounds. Step (once per fixed step) finds
    /// the overlapping trigger pairs and sends OnTriggerEnter/Stay/Exit (and the 2D ones).
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;
        public static float bounceThreshold { get; set; } = 2f;
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> LiveColliders()
        {
            foreach (var go in Runtime.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.GetComponents<Collider>())
                        if (c.enabled) yield return c;
        }

        static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger) return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return true;
        }

        /// <summary>
        /// The ray is tested against the collider's axis-aligned world box, unlike Unity, which
        /// tests the real shape. A sphere or capsule is therefore hit on its box's faces, and
        /// FaceNormal always returns a single axis direction.
        /// </summary>
        internal static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Bounds b = c.bounds;
            // as in Unity, a ray that starts inside a collider does not hit it
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float dist) || dist > maxDistance) return false;
            Vector3 p = ray.GetPoint(dist);
            hit = new RaycastHit { point = p, distance = dist, normal = FaceNormal(b, p), collider = c };
            return true;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 mn = b.min, mx = b.max, n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float dmin = Math.Abs(p[i] - mn[i]), dmax = Math.Abs(p[i] - mx[i]);
                if (dmin < best) { best = dmin; n = Vector3.zero; n[i] = -1; }
                if (dmax < best) { best = dmax; n = Vector3.zero; n[i] = 1; }
            }
            return n;
        }

        static RaycastHit[] Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in LiveColliders())
                if (Accepts(c, layerMask, q) && Hit(c, ray, maxDistance, out var h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction).Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
        }
        /// <summary>
        /// The hits come sorted nearest first, because Cast orders them by distance. Unity gives no
        /// order for RaycastAll or RaycastNonAlloc results.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
        }
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The distance is measured to the collider's world box, not to its shape as in Unity.
            // For example, a unit sphere collider at the origin is returned for a query point at
            // (0.6, 0.6, 0.6) with radius 0.2, because that point sits inside its box.
            return LiveColliders().Where(c => Accepts(c, layerMask, queryTriggerInteraction) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The orientation argument is ignored, so the query box stays axis-aligned, unlike
            // Unity, which rotates it by orientation.
            var box = new Bounds(center, halfExtents * 2f);
            return LiveColliders().Where(c => Accepts(c, layerMask, queryTriggerInteraction) && c.bounds.Intersects(box)).ToArray();
        }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) { ignoredPairs.Add((collider1, collider2)); ignoredPairs.Add((collider2, collider1)); }
            else { ignoredPairs.Remove((collider1, collider2)); ignoredPairs.Remove((collider2, collider1)); }
        }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains((layer1, layer2)); }
        internal static bool Ignored(Component a, Component b)
        {
            return ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || (a is Collider ca && b is Collider cb && ignoredPairs.Contains((ca, cb)));
        }

        // ---- trigger messages ----
        static readonly HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

        /// <summary>Called by Runtime once per fixed step: OnTriggerEnter/Stay/Exit (3D and 2D) for the trigger pairs whose bounds overlap.</summary>
        internal static void Step()
        {
            // Only trigger messages come out of this step. Pairs of solid colliders get no
            // OnCollisionEnter, Stay or Exit here, whereas Unity sends those messages.
            var now = new HashSet<(Component, Component)>();
            // what each pair test needs, gathered once per collider: (collider, world box, trigger, has a rigidbody)
            var c3 = LiveColliders().Select(c => (c: (Component)c, b: c.bounds, t: c.isTrigger, r: c.attachedRigidbody != null)).ToArray();
            var c2 = Physics2D.LiveColliders().Select(c => (c: (Component)c, b: c.bounds, t: c.isTrigger, r: c.attachedRigidbody != null)).ToArray();
            Pairs(c3, (x, y) => x.Intersects(y), now);
            Pairs(c2, Physics2D.Overlap, now);
            foreach (var p in touching.ToArray())
            {
                if (now.Contains(p)) continue;
                touching.Remove(p);
                // a collider disabled, deactivated or destroyed inside a trigger gets no exit, as in Unity
                if (Live(p.Item1) && Live(p.Item2)) Send(p, "Exit");
            }
            foreach (var p in now)
            {
                if (!Live(p.Item1) || !Live(p.Item2)) continue; // a message before this one may have switched it off
                Send(p, touching.Add(p) ? "Enter" : "Stay");
            }
        }

        // the pairs that make trigger messages: one side a trigger, one side with a rigidbody, boxes overlapping
        static void Pairs((Component c, Bounds b, bool t, bool r)[] all, Func<Bounds, Bounds, bool> overlap, HashSet<(Component, Component)> into)
        {
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    var a = all[i]; var b = all[j];
                    if (!(a.t || b.t) || !(a.r || b.r) || a.c.gameObject == b.c.gameObject) continue;
                    if (overlap(a.b, b.b) && !Ignored(a.c, b.c)) into.Add(Key(a.c, b.c));
                }
        }

        static (Component, Component) Key(Component a, Component b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }

        static bool Live(Component c)
        {
            if (c.destroyed || c.gameObject == null || !c.gameObject.activeInHierarchy) return false;
            return c is Collider c3 ? c3.enabled : c is Collider2D c2 && c2.enabled;
        }

        static void Send((Component, Component) pair, string phase)
        {
            string name = "OnTrigger" + phase + (pair.Item1 is Collider2D ? "2D" : string.Empty);
            Deliver(pair.Item1, pair.Item2, name);
            Deliver(pair.Item2, pair.Item1, name);
        }

        static void Deliver(Component to, Component other, string name)
        {
            // Messages reach only the MonoBehaviours on the collider's own GameObject. Unity also
            // sends them to the attached rigidbody's GameObject when that is a parent.
            foreach (var mb in to.gameObject.GetComponents<MonoBehaviour>())
                if (!mb.destroyed && mb.awoken) Runtime.Call(mb, name, other, true);
        }

        /// <summary>Forgets the trigger pairs (a fresh engine).</summary>
        public static void Reset() { touching.Clear(); ignoredPairs.Clear(); ignoredLayers.Clear(); }
    }

    // ---------------------------------------------------------------- 2D

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public float density { get; set; } = 1f;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        /// <summary>The collider's world box; 2D tests ignore z.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds b = Geometry.WorldBounds(transform, LocalBounds());
                b.size = new Vector3(b.size.x, b.size.y, 0);
                return b;
            }
        }
        internal virtual Bounds LocalBounds() { return new Bounds(offset, Vector3.zero); }
        public bool OverlapPoint(Vector2 point) { return enabled && gameObject.activeInHierarchy && Physics2D.Inside(bounds, point) && Contains(point); }
        internal virtual bool Contains(Vector2 point) { return true; }
        public bool IsTouching(Collider2D collider) { return collider != null && Physics2D.Overlap(bounds, collider.bounds); }
        public Vector2 ClosestPoint(Vector2 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        internal override Bounds LocalBounds() { return new Bounds(offset, new Vector3(size.x + 2 * edgeRadius, size.y + 2 * edgeRadius, 0)); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds()
        {
            Vector3 s = transform.lossyScale;
            float m = Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Bounds(offset, new Vector3(s.x == 0 ? 0 : 2 * radius * m / Math.Abs(s.x), s.y == 0 ? 0 : 2 * radius * m / Math.Abs(s.y), 0));
        }
        internal override bool Contains(Vector2 point)
        {
            Bounds b = bounds;
            return ((Vector2)b.center - point).magnitude <= b.extents.x + 1e-5f;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[][] paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public Vector2[] points { get { return (Vector2[])paths[0].Clone(); } set { paths = new[] { (Vector2[])value.Clone() }; } }
        public int pathCount { get { return paths.Length; } set { Array.Resize(ref paths, value); for (int i = 0; i < value; i++) paths[i] = paths[i] ?? new Vector2[0]; } }
        public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }
        public void SetPath(int index, Vector2[] points) { paths[index] = (Vector2[])points.Clone(); }
        public int GetTotalPointCount() { return paths.Sum(p => p.Length); }
        internal override Bounds LocalBounds()
        {
            var all = paths.SelectMany(p => p).ToArray();
            if (all.Length == 0) return new Bounds(offset, Vector3.zero);
            var b = new Bounds(all[0] + offset, Vector3.zero);
            foreach (var p in all) b.Encapsulate(p + offset);
            return b;
        }
        internal override bool Contains(Vector2 point)
        {
            // even-odd rule on the paths, in the collider's local space
            Vector2 q = (Vector2)transform.InverseTransformPoint(point) - offset;
            bool inside = false;
            foreach (var path in paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > q.y) != (path[j].y > q.y) && q.x < (path[j].x - path[i].x) * (q.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                        inside = !inside;
            return inside;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public float edgeRadius { get; set; }
        public int pointCount { get { return points.Length; } }
        internal override Bounds LocalBounds()
        {
            var b = new Bounds(points.Length > 0 ? points[0] + offset : offset, Vector3.zero);
            foreach (var p in points) b.Encapsulate(p + offset);
            b.Expand(2 * edgeRadius);
            return b;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }
        public bool useFullKinematicContacts { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.eulerAngles = new Vector3(0, 0, value); } }
        bool sleeping;
        public void MovePosition(Vector2 p) { position = p; }
        public void MoveRotation(float angle) { rotation = angle; }
        // forces change the velocity; nothing integrates it (no dynamics)
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass); }
        public void AddRelativeForce(Vector2 force) { AddForce(transform.TransformDirection(force)); }
        public void AddTorque(float torque) { angularVelocity += torque * Time.fixedDeltaTime / mass; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
        public bool IsAwake() { return !sleeping; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        internal static IEnumerable<Collider2D> LiveColliders()
        {
            foreach (var go in Runtime.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.GetComponents<Collider2D>())
                        if (c.enabled) yield return c;
        }

        internal static bool Inside(Bounds b, Vector2 p)
        {
            Vector3 mn = b.min, mx = b.max;
            return p.x >= mn.x && p.x <= mx.x && p.y >= mn.y && p.y <= mx.y;
        }
        internal static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amn = a.min, amx = a.max, bmn = b.min, bmx = b.max;
            return amn.x <= bmx.x && amx.x >= bmn.x && amn.y <= bmx.y && amx.y >= bmn.y;
        }

        static bool Accepts(Collider2D c, int layerMask, float minDepth, float maxDepth)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger && !queriesHitTriggers) return false;
            float z = c.transform.position.z;
            return z >= minDepth && z <= maxDepth;
        }

        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            var hits = new List<RaycastHit2D>();
            var ray = new Ray(new Vector3(origin.x, origin.y, 0), new Vector3(direction.x, direction.y, 0));
            foreach (var c in LiveColliders())
            {
                if (!Accepts(c, layerMask, minDepth, maxDepth)) continue;
                Bounds b = c.bounds;
                b.center = new Vector3(b.center.x, b.center.y, 0);
                b.size = new Vector3(b.size.x, b.size.y, 1);
                if (Inside(b, origin))
                {
                    if (queriesStartInColliders && c.OverlapPoint(origin)) hits.Add(new RaycastHit2D { point = origin, normal = -direction.normalized, distance = 0, collider = c, centroid = origin });
                    continue;
                }
                // Past the start-inside case, the 2D ray is tested against the axis-aligned box,
                // not against the circle or polygon shape that OverlapPoint uses. The normal is
                // picked from whichever box face the point lies on.
                if (!b.IntersectRay(ray, out float d) || d > distance) continue;
                Vector2 p = ray.GetPoint(d);
                Vector3 mn = b.min, mx = b.max;
                Vector2 n = Math.Abs(p.x - mn.x) < 1e-4f ? Vector2.left : Math.Abs(p.x - mx.x) < 1e-4f ? Vector2.right : Math.Abs(p.y - mn.y) < 1e-4f ? Vector2.down : Vector2.up;
                hits.Add(new RaycastHit2D { point = p, normal = n, distance = d, fraction = float.IsInfinity(distance) ? 0 : d / distance, collider = c, centroid = p });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Cast(origin, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Cast(origin, direction, distance, layerMask, minDepth, maxDepth).ToArray();
        }
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity);
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }
        /// <summary>The 3D ray met by the 2D colliders, nearest first along the ray (their plane is their transform's z).</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return GetRayIntersectionAll(ray, distance, layerMask).FirstOrDefault();
        }
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in LiveColliders())
            {
                if (!Accepts(c, layerMask, float.NegativeInfinity, float.PositiveInfinity)) continue;
                float z = c.transform.position.z;
                if (Math.Abs(ray.direction.z) < 1e-9f) continue;
                float d = (z - ray.origin.z) / ray.direction.z;
                if (d < 0 || d > distance) continue;
                Vector3 p = ray.GetPoint(d);
                if (c.OverlapPoint(p)) hits.Add(new RaycastHit2D { point = p, normal = -(Vector2)ray.direction, distance = d, collider = c, centroid = p });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return OverlapPointAll(point, layerMask, minDepth, maxDepth).FirstOrDefault();
        }
        /// <summary>The colliders under the point, nearest the camera (lowest z) first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return LiveColliders().Where(c => Accepts(c, layerMask, minDepth, maxDepth) && c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return OverlapCircleAll(point, radius, layerMask, minDepth, maxDepth).FirstOrDefault();
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            // Distance is measured to the collider's box here, not to its circle or polygon shape
            // as in Unity.
            return LiveColliders().Where(c => Accepts(c, layerMask, minDepth, maxDepth) && ((Vector2)c.bounds.ClosestPoint(new Vector3(point.x, point.y, c.bounds.center.z)) - point).sqrMagnitude <= radius * radius).ToArray();
        }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return OverlapAreaAll(pointA, pointB, layerMask, minDepth, maxDepth).FirstOrDefault();
        }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var area = new Bounds();
            area.SetMinMax(Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB));
            return LiveColliders().Where(c => Accepts(c, layerMask, minDepth, maxDepth) && Overlap(c.bounds, area)).ToArray();
        }
        /// <summary>
        /// The body is empty here, so the pair still overlaps in queries and still makes trigger
        /// messages, unlike Unity, which stops the two colliders interacting.
        /// </summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }
        /// <summary>
        /// Ignoring a 2D layer pair writes into the same table that 3D physics reads, unlike Unity,
        /// which keeps separate layer matrices for 2D and 3D.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { Physics.IgnoreLayerCollision(layer1, layer2, ignore); }
    }
}
