// Stand-in for Unity's UnityEngine.Physics: raycasts against the world-space axis-aligned boxes of the active, enabled colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider myCollider;

        public Collider collider { get { return myCollider; } }

        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Vector2 textureCoord { get; internal set; }

        public Transform transform { get { return myCollider != null ? myCollider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool queriesHitTriggers { get; set; } = true;

        // ---- Raycast ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // ---- RaycastAll ----

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            // Unity leaves the order of RaycastAll results undefined; this stub sorts them nearest
            // first, as it does for Raycast.
            return cast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers).ToArray();
        }

        // ---- the cast ----

        /// <summary>Every hit along the ray within maxDistance, nearest first.</summary>
        private static List<RaycastHit> cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-20f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Object o in StandInRuntime.findObjectsOfType(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if (!c.canBeHit) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (intersect(c, origin, dir, maxDistance, out hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>The ray (direction normalized here) against the collider's world box, slab by slab; a ray starting inside does not hit.</summary>
        internal static bool intersect(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            // Unity tests each collider's own shape, while here a sphere, capsule or rotated box
            // is hit where its axis-aligned bounds are.
            Bounds b = c.worldBounds();
            Vector3 min = b.min, max = b.max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int hitAxis = -1;
            float hitSign = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tMin) { tMin = t1; hitAxis = axis; hitSign = sign; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (hitAxis < 0 || tMin < 0f || tMin > maxDistance) return false;
            hit.myCollider = c;
            hit.distance = tMin;
            hit.point = origin + dir * tMin;
            Vector3 n = Vector3.zero;
            n[hitAxis] = hitSign;
            hit.normal = n;
            // Unity gives a texture coordinate only for MeshCollider hits and Vector2.zero
            // otherwise; this stub gives any collider with a local box a 0..1 place on that box.
            hit.textureCoord = uvOf(c, hit.point);
            return true;
        }

        /// <summary>The hit point's place across the collider's local box in x and y, 0..1 (a quad's texture coordinates).</summary>
        private static Vector2 uvOf(Collider c, Vector3 worldPoint)
        {
            Vector3 center, size;
            if (!c.localBox(out center, out size)) return Vector2.zero;
            Vector3 local = c.transform.InverseTransformPoint(worldPoint);
            float u = size.x != 0f ? (local.x - (center.x - size.x * 0.5f)) / size.x : 0f;
            float v = size.y != 0f ? (local.y - (center.y - size.y * 0.5f)) / size.y : 0f;
            return new Vector2(Math.Max(0f, Math.Min(1f, u)), Math.Max(0f, Math.Min(1f, v)));
        }
    }
}
