// Stand-in for Unity's Renderer, MeshRenderer, SpriteRenderer and MeshFilter: they hold what is set on them; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] myMaterials = new Material[0];
        // Which slots hold this renderer's own copy (made by .material, as in Unity).
        private bool[] myOwned = new bool[0];
        private bool myEnabled = true;

        public bool enabled
        {
            get { return myEnabled; }
            set { myEnabled = value; }
        }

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
    }

    public class MeshRenderer : Renderer
    {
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
    }
}
