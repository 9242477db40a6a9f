// Stand-in for Unity's 2D physics queries, colliders, cameras and screen (UnityEngine): Physics2D answers
// from the box and circle colliders of active objects, filtered by layer; cameras are orthographic.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [field: SerializeField] public Vector2 offset { get; set; }
        [field: SerializeField] public bool isTrigger { get; set; }
        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
        public Bounds bounds
        {
            get
            {
                Vector2 h = HalfSize;
                return new Bounds(new Vector3(Center.x, Center.y, transform.position.z), new Vector3(h.x * 2, h.y * 2, 0));
            }
        }
        internal virtual bool Contains(Vector2 p)
        {
            Vector2 c = Center, h = HalfSize;
            return Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.y - c.y) <= h.y;
        }
        internal virtual float DistanceTo(Vector2 p)
        {
            Vector2 c = Center, h = HalfSize;
            float dx = Mathf.Max(Mathf.Abs(p.x - c.x) - h.x, 0), dy = Mathf.Max(Mathf.Abs(p.y - c.y) - h.y, 0);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }
        // Entry distance of a ray into the shape, or -1.
        internal virtual float Enter(Vector2 origin, Vector2 dir)
        {
            Vector2 c = Center, h = HalfSize;
            float tMin = 0f, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                float lo = (axis == 0 ? c.x - h.x : c.y - h.y), hi = (axis == 0 ? c.x + h.x : c.y + h.y);
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return -1;
            }
            return tMin;
        }
        internal bool Active { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
        internal override Vector2 HalfSize { get { return new Vector2(WorldRadius, WorldRadius); } }
        internal override bool Contains(Vector2 p) { return (p - Center).magnitude <= WorldRadius; }
        internal override float DistanceTo(Vector2 p) { return Mathf.Max(0, (p - Center).magnitude - WorldRadius); }
        internal override float Enter(Vector2 origin, Vector2 dir)
        {
            Vector2 m = origin - Center;
            float r = WorldRadius;
            if (m.sqrMagnitude <= r * r) return 0;
            float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - r * r;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return -1;
            return -b - Mathf.Sqrt(disc);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        /// <summary>
        /// Unlike Unity, which returns -1 for a layer name not defined in the project's tag and
        /// layer settings, this stub never fails for an unknown name while user layers 8 to 31 have
        /// room; it registers the name and returns its new index.
        /// </summary>
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
        // The project's layer table: a name not yet known takes the next free user layer (from 8).
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            if (i >= 0) return i;
            for (i = 8; i < 32; i++)
                if (names[i] == null) { names[i] = layerName; return i; }
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        // The collider nearest the camera first (smallest z), the newest first among equals.
        static IEnumerable<Collider2D> Front(IEnumerable<Collider2D> cols)
        {
            return cols.OrderBy(c => c.transform.position.z).ThenByDescending(c => c.gameObject.GetInstanceID());
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            if (direction.sqrMagnitude < 1e-12f)
                return Front(Colliders(layerMask).Where(c => c.Contains(origin)))
                    .Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = c.Enter(origin, dir);
                if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) { return LinecastAll(start, end, DefaultRaycastLayers); }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 d = end - start;
            if (d.sqrMagnitude < 1e-12f) return RaycastAll(start, Vector2.zero, 0, layerMask);
            return RaycastAll(start, d, d.magnitude, layerMask);
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.DistanceTo(point) <= radius).ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, DefaultRaycastLayers); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB) { return OverlapAreaAll(pointA, pointB, DefaultRaycastLayers); }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            return Colliders(layerMask).Where(col =>
            {
                Vector2 p = new Vector2(Mathf.Clamp(col.Center.x, min.x, max.x), Mathf.Clamp(col.Center.y, min.y, max.y));
                return col.Contains(p);
            }).ToArray();
        }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, DefaultRaycastLayers); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.Contains(point)).ToArray();
        }

        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        // OnTriggerEnter2D for the scripts that declare it, once per new overlap with a trigger.
        internal static void SendTriggers()
        {
            Collider2D[] all = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            foreach (Collider2D a in all)
            {
                Component[] receivers = a.gameObject.GetComponents<MonoBehaviour>()
                    .Where(m => Messages.Find(m.GetType(), "OnTriggerEnter2D") != null).ToArray();
                if (receivers.Length == 0) continue;
                foreach (Collider2D b in all)
                {
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.DistanceTo(b.Center) > Mathf.Min(b.HalfSize.x, b.HalfSize.y)) continue;
                    (int, int) key = (a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    if (!touching.Contains(key))
                        foreach (Component r in receivers) Messages.Send(r, "OnTriggerEnter2D", b);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float depth { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
        }
        public static int allCamerasCount { get { return allCameras.Length; } }
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }

        /// <summary>
        /// Every camera is treated as orthographic and as filling the whole screen: the
        /// orthographic flag and any viewport rectangle are ignored. In Unity, a perspective camera
        /// projects through its field of view instead.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (pixelHeight / 2f);
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unit, c.y + (p.y - pixelHeight / 2f) * unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float unit = orthographicSize / (pixelHeight / 2f);
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / unit + pixelWidth / 2f, (w.y - c.y) / unit + pixelHeight / 2f, w.z - c.z);
        }
        /// <summary>
        /// The ray always starts on the camera's orthographic plane and points along its forward
        /// axis. Unity casts a perspective camera's rays from its position, fanning out through
        /// each pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
            return new Ray(o, transform.forward);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 until SetResolution is called, whereas Unity
        /// reports the real window or display size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// The full-screen flag is ignored in this stub, unlike Unity, which also switches
        /// full-screen mode with it.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
        }
    }
}
