// Stand-in for Unity's Mesh: holds geometry for real (bounds, normals and mesh combining are computed); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed class Mesh : Object
    {
        private Vector3[] myVertices = new Vector3[0];
        private Vector3[] myNormals = new Vector3[0];
        private Vector2[] myUv = new Vector2[0];
        private List<int[]> mySubMeshes = new List<int[]> { new int[0] };
        private Bounds myBounds;

        public Mesh()
        {
        }

        public int vertexCount { get { return myVertices.Length; } }

        // Unity hands out copies of its arrays: writing into the returned array doesn't change the mesh.
        public Vector3[] vertices
        {
            get { return (Vector3[])myVertices.Clone(); }
            // Unlike Unity, no error is logged when the new array is too short for the indices the
            // triangles already reference; those triangles stay as they are.
            set
            {
                Vector3[] verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (verts.Length != myVertices.Length)
                {
                    // A new vertex count drops the per-vertex channels that no longer fit.
                    if (myNormals.Length != verts.Length) myNormals = new Vector3[0];
                    if (myUv.Length != verts.Length) myUv = new Vector2[0];
                }
                myVertices = verts;
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])myNormals.Clone(); }
            set { myNormals = CheckChannel(value, "normals"); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])myUv.Clone(); }
            set { myUv = CheckChannel(value, "uv"); }
        }

        // All submeshes' triangles, one after another; setting them makes a single submesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] sub in mySubMeshes) all.AddRange(sub);
                return all.ToArray();
            }
            set
            {
                int[] tris = value == null ? new int[0] : (int[])value.Clone();
                if (!CheckIndices(tris)) return;
                mySubMeshes = new List<int[]> { tris };
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get { return myBounds; }
            set { myBounds = value; }
        }

        private T[] CheckChannel<T>(T[] value, string channel)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != myVertices.Length)
            {
                Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return new T[0];
            }
            return (T[])value.Clone();
        }

        // As Unity: bad indices are logged and the triangles are not set.
        private bool CheckIndices(int[] indices)
        {
            if (indices.Length % 3 != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return false;
            }
            for (int i = 0; i < indices.Length; i++)
            {
                if (indices[i] < 0 || indices[i] >= myVertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + myVertices.Length);
                    return false;
                }
            }
            return true;
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// keepVertexLayout is ignored: every vertex channel, the submeshes and the bounds are
        /// always emptied, as with Clear(), whereas Unity keeps the vertex layout when it is true.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            myVertices = new Vector3[0];
            myNormals = new Vector3[0];
            myUv = new Vector2[0];
            mySubMeshes = new List<int[]> { new int[0] };
            myBounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (myVertices.Length == 0)
            {
                myBounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = myVertices[0];
            Vector3 max = myVertices[0];
            for (int i = 1; i < myVertices.Length; i++)
            {
                Vector3 v = myVertices[i];
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            myBounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Area-weighted sum of the face normals meeting at each vertex, normalized.
        public void RecalculateNormals()
        {
            Vector3[] res = new Vector3[myVertices.Length];
            foreach (int[] sub in mySubMeshes)
            {
                for (int i = 0; i + 2 < sub.Length; i += 3)
                {
                    int a = sub[i], b = sub[i + 1], c = sub[i + 2];
                    Vector3 n = Vector3.Cross(myVertices[b] - myVertices[a], myVertices[c] - myVertices[a]);
                    res[a] += n;
                    res[b] += n;
                    res[c] += n;
                }
            }
            for (int i = 0; i < res.Length; i++) res[i] = res[i].normalized;
            myNormals = res;
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        // Appends each instance's vertices (moved by its matrix when useMatrices) and its submesh's triangles.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<Vector3> norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            bool hasNormals = false, hasUv = false;
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();

            if (combine != null)
            {
                foreach (CombineInstance ci in combine)
                {
                    if (ci.mesh != null)
                    {
                        hasNormals |= ci.mesh.myNormals.Length > 0;
                        hasUv |= ci.mesh.myUv.Length > 0;
                    }
                }
                foreach (CombineInstance ci in combine)
                {
                    Mesh m = ci.mesh;
                    if (m == null) continue;
                    int offset = verts.Count;
                    for (int i = 0; i < m.myVertices.Length; i++)
                    {
                        Vector3 v = m.myVertices[i];
                        verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                        if (hasNormals)
                        {
                            Vector3 n = i < m.myNormals.Length ? m.myNormals[i] : Vector3.zero;
                            norms.Add(useMatrices ? ci.transform.MultiplyVector(n).normalized : n);
                        }
                        if (hasUv) uvs.Add(i < m.myUv.Length ? m.myUv[i] : Vector2.zero);
                    }
                    int subIndex = Math.Max(0, Math.Min(ci.subMeshIndex, m.mySubMeshes.Count - 1));
                    int[] src = m.mySubMeshes[subIndex];
                    int[] shifted = new int[src.Length];
                    for (int i = 0; i < src.Length; i++) shifted[i] = src[i] + offset;
                    if (mergeSubMeshes) merged.AddRange(shifted);
                    else subs.Add(shifted);
                }
            }

            Clear();
            myVertices = verts.ToArray();
            myNormals = norms.ToArray();
            myUv = uvs.ToArray();
            if (mergeSubMeshes || subs.Count == 0)
                mySubMeshes = new List<int[]> { merged.ToArray() };
            else
                mySubMeshes = subs;
            RecalculateBounds();
        }

        // Deep copy, used by MeshFilter.mesh and Object.Instantiate-like code paths.
        internal Mesh StandInCopy()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.myVertices = (Vector3[])myVertices.Clone();
            m.myNormals = (Vector3[])myNormals.Clone();
            m.myUv = (Vector2[])myUv.Clone();
            m.mySubMeshes = new List<int[]>();
            foreach (int[] sub in mySubMeshes) m.mySubMeshes.Add((int[])sub.Clone());
            m.myBounds = myBounds;
            return m;
        }
    }
}
