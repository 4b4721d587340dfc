// Stand-in for Unity's Renderer, MeshRenderer, SpriteRenderer and MeshFilter: they hold what is set on them and compute world bounds; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] myMaterials = new Material[0];
        // Which slots hold this renderer's own copy (made by .material / .materials, as in Unity).
        private bool[] myOwned = new bool[0];
        private bool myEnabled = true;

        public bool enabled
        {
            get { return myEnabled; }
            set { myEnabled = value; }
        }

        // Visible when enabled on an active object: no camera culling is done.
        public bool isVisible
        {
            get { return myEnabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get { return mySortingLayerName; }
            set { mySortingLayerName = value ?? "Default"; }
        }
        private string mySortingLayerName = "Default";

        public int sortingLayerID { get; set; }

        public bool receiveShadows { get; set; }

        public Material sharedMaterial
        {
            get { return myMaterials.Length > 0 ? myMaterials[0] : null; }
            set
            {
                if (myMaterials.Length == 0) { myMaterials = new Material[1]; myOwned = new bool[1]; }
                myMaterials[0] = value;
                myOwned[0] = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])myMaterials.Clone(); }
            set
            {
                myMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                myOwned = new bool[myMaterials.Length];
            }
        }

        // The first access makes this renderer's own copy of the shared material; later accesses return that copy.
        public Material material
        {
            get { return OwnedMaterial(0); }
            set
            {
                sharedMaterial = value;
                if (myOwned.Length > 0) myOwned[0] = value != null;
            }
        }

        public Material[] materials
        {
            get
            {
                Material[] res = new Material[myMaterials.Length];
                for (int i = 0; i < res.Length; i++) res[i] = OwnedMaterial(i);
                return res;
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < myOwned.Length; i++) myOwned[i] = myMaterials[i] != null;
            }
        }

        private Material OwnedMaterial(int index)
        {
            if (index >= myMaterials.Length) return null;
            Material shared = myMaterials[index];
            if (shared == null) return null;
            if (!myOwned[index])
            {
                Material copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                myMaterials[index] = copy;
                myOwned[index] = true;
            }
            return myMaterials[index];
        }

        // Local bounds of what this renderer shows; overridden by the renderer kinds.
        internal virtual Bounds StandInLocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        // The local bounds' eight corners moved to world space, boxed.
        public Bounds bounds
        {
            get
            {
                Bounds local = StandInLocalBounds();
                Transform t = transform;
                if (t == null) return local;
                Vector3 c = local.center, e = local.extents;
                Vector3 first = t.TransformPoint(c - e);
                Vector3 min = first, max = first;
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3(
                        (i & 1) != 0 ? c.x + e.x : c.x - e.x,
                        (i & 2) != 0 ? c.y + e.y : c.y - e.y,
                        (i & 4) != 0 ? c.z + e.z : c.z - e.z);
                    Vector3 w = t.TransformPoint(corner);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds StandInLocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            return new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh myMesh;
        private bool myOwned;

        public Mesh sharedMesh
        {
            get { return myMesh; }
            set { myMesh = value; myOwned = false; }
        }

        // As Unity: the first access copies a shared mesh into this filter's own; with none set, a new empty mesh.
        public Mesh mesh
        {
            get
            {
                if (myMesh == null)
                {
                    myMesh = new Mesh();
                    myOwned = true;
                }
                else if (!myOwned)
                {
                    Mesh copy = myMesh.StandInCopy();
                    copy.name = myMesh.name + " Instance";
                    myMesh = copy;
                    myOwned = true;
                }
                return myMesh;
            }
            set { myMesh = value; myOwned = value != null; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Color myColor = Color.white;

        public Sprite sprite { get; set; }

        public Color color
        {
            get { return myColor; }
            set { myColor = value; }
        }

        public bool flipX { get; set; }

        public bool flipY { get; set; }

        public Vector2 size { get; set; }

        internal override Bounds StandInLocalBounds()
        {
            return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }
    }
}
