// Stand-in for Unity's colliders: each gives the world-space axis-aligned box Physics raycasts against.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool myEnabled = true;

        public bool enabled
        {
            get { return myEnabled; }
            set { myEnabled = value; }
        }

        public bool isTrigger { get; set; }

        /// <summary>The shape in the transform's local space as a box; false when there is none.</summary>
        internal virtual bool localBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
            return false;
        }

        /// <summary>The world-space axis-aligned bounding box of the collider (empty when disabled or inactive, as Unity's).</summary>
        public Bounds bounds
        {
            get
            {
                if (!myEnabled || myDestroyed || gameObject == null || !gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
                return worldBounds();
            }
        }

        internal virtual Bounds worldBounds()
        {
            Vector3 c, s;
            if (!localBox(out c, out s)) return new Bounds(transform.position, Vector3.zero);
            Transform t = transform;
            Vector3 h = s * 0.5f;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(c.x + ((i & 1) == 0 ? -h.x : h.x), c.y + ((i & 2) == 0 ? -h.y : h.y), c.z + ((i & 4) == 0 ? -h.z : h.z));
                Vector3 w = t.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        internal bool canBeHit
        {
            get { return myEnabled && !myDestroyed && gameObject != null && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        // As Unity: a box added to an object with a mesh takes the mesh's bounds.
        internal void fitToMesh()
        {
            MeshFilter filter = gameObject.GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.sharedMesh : null;
            if (mesh == null || mesh.vertexCount == 0) return;
            center = mesh.bounds.center;
            size = mesh.bounds.size;
        }

        internal override bool localBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        internal override bool localBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * (radius * 2f);
            return true;
        }

        internal override Bounds worldBounds()
        {
            Vector3 ls = transform.lossyScale;
            float scale = Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z)));
            float r = radius * scale;
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    public class MeshCollider : Collider
    {
        private Mesh mySharedMesh;
        private bool myMeshSet;

        public Mesh sharedMesh
        {
            get
            {
                // Unity gives a MeshCollider added at run time the mesh of the object's MeshFilter.
                if (!myMeshSet && gameObject != null)
                {
                    MeshFilter filter = gameObject.GetComponent<MeshFilter>();
                    if (filter != null) return filter.sharedMesh;
                }
                return mySharedMesh;
            }
            set
            {
                mySharedMesh = value;
                myMeshSet = true;
            }
        }

        public MeshColliderCookingOptions cookingOptions { get; set; } =
            MeshColliderCookingOptions.CookForFasterSimulation | MeshColliderCookingOptions.EnableMeshCleaning |
            MeshColliderCookingOptions.WeldColocatedVertices | MeshColliderCookingOptions.UseFastMidphase;

        internal override bool localBox(out Vector3 c, out Vector3 s)
        {
            Mesh mesh = sharedMesh;
            if (mesh == null)
            {
                c = Vector3.zero;
                s = Vector3.zero;
                return false;
            }
            Bounds b = mesh.bounds;
            c = b.center;
            s = b.size;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// Unlike Unity, which scales torque by the inverse inertia tensor and applies it during
        /// the physics step, this stub changes angularVelocity at once by torque times
        /// fixedDeltaTime divided by mass. For example, torque (0,2,0) with mass 2 and
        /// fixedDeltaTime 0.02 adds (0,0.02,0).
        /// </summary>
        public void AddTorque(Vector3 torque)
        {
            if (isKinematic || mass <= 0f || freezeRotation) return;
            angularVelocity = angularVelocity + torque * (Time.fixedDeltaTime / mass);
        }
    }
}
