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
        private Vector4[] myTangents = new Vector4[0];
        private Vector2[] myUv = new Vector2[0];
        private Vector2[] myUv2 = new Vector2[0];
        private Vector2[] myUv3 = new Vector2[0];
        private Vector2[] myUv4 = new Vector2[0];
        private Color[] myColors = new Color[0];
        private List<int[]> mySubMeshes = new List<int[]> { new int[0] };
        private Bounds myBounds;
        private bool myDynamic;

        public Mesh()
        {
        }

        public bool isReadable { get { return true; } }

        public int vertexCount { get { return myVertices.Length; } }

        public int subMeshCount
        {
            get { return mySubMeshes.Count; }
            set
            {
                if (value < 0) throw new ArgumentException("subMeshCount can't be negative");
                while (mySubMeshes.Count < value) mySubMeshes.Add(new int[0]);
                while (mySubMeshes.Count > value) mySubMeshes.RemoveAt(mySubMeshes.Count - 1);
            }
        }

        public bool isDynamic { get { return myDynamic; } }

        // Unity hands out copies of its arrays: writing into the returned array doesn't change the mesh.
        public Vector3[] vertices
        {
            get { return (Vector3[])myVertices.Clone(); }
            set
            {
                Vector3[] verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (verts.Length != myVertices.Length)
                {
                    // A new vertex count drops the per-vertex channels that no longer fit.
                    if (myNormals.Length != verts.Length) myNormals = new Vector3[0];
                    if (myTangents.Length != verts.Length) myTangents = new Vector4[0];
                    if (myUv.Length != verts.Length) myUv = new Vector2[0];
                    if (myUv2.Length != verts.Length) myUv2 = new Vector2[0];
                    if (myUv3.Length != verts.Length) myUv3 = new Vector2[0];
                    if (myUv4.Length != verts.Length) myUv4 = new Vector2[0];
                    if (myColors.Length != verts.Length) myColors = new Color[0];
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

        public Vector4[] tangents
        {
            get { return (Vector4[])myTangents.Clone(); }
            set { myTangents = CheckChannel(value, "tangents"); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])myUv.Clone(); }
            set { myUv = CheckChannel(value, "uv"); }
        }

        public Vector2[] uv2
        {
            get { return (Vector2[])myUv2.Clone(); }
            set { myUv2 = CheckChannel(value, "uv2"); }
        }

        public Vector2[] uv3
        {
            get { return (Vector2[])myUv3.Clone(); }
            set { myUv3 = CheckChannel(value, "uv3"); }
        }

        public Vector2[] uv4
        {
            get { return (Vector2[])myUv4.Clone(); }
            set { myUv4 = CheckChannel(value, "uv4"); }
        }

        public Color[] colors
        {
            get { return (Color[])myColors.Clone(); }
            set { myColors = CheckChannel(value, "colors"); }
        }

        public Color32[] colors32
        {
            get
            {
                Color32[] res = new Color32[myColors.Length];
                for (int i = 0; i < res.Length; i++) res[i] = myColors[i];
                return res;
            }
            set
            {
                if (value == null) { myColors = new Color[0]; return; }
                Color[] cols = new Color[value.Length];
                for (int i = 0; i < cols.Length; i++) cols[i] = value[i];
                myColors = CheckChannel(cols, "colors32");
            }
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

        public void Clear(bool keepVertexLayout)
        {
            myVertices = new Vector3[0];
            myNormals = new Vector3[0];
            myTangents = new Vector4[0];
            myUv = new Vector2[0];
            myUv2 = new Vector2[0];
            myUv3 = new Vector2[0];
            myUv4 = new Vector2[0];
            myColors = new Color[0];
            mySubMeshes = new List<int[]> { new int[0] };
            myBounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void MarkDynamic()
        {
            myDynamic = true;
        }

        public void UploadMeshData(bool markNoLongerReadable)
        {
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

        public void RecalculateTangents()
        {
            myTangents = new Vector4[myVertices.Length];
            for (int i = 0; i < myTangents.Length; i++) myTangents[i] = new Vector4(1f, 0f, 0f, 1f);
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            vertices = inVertices == null ? null : inVertices.ToArray();
        }

        public void GetVertices(List<Vector3> result)
        {
            result.Clear();
            result.AddRange(myVertices);
        }

        public void SetNormals(List<Vector3> inNormals)
        {
            normals = inNormals == null ? null : inNormals.ToArray();
        }

        public void SetColors(List<Color> inColors)
        {
            colors = inColors == null ? null : inColors.ToArray();
        }

        public void SetColors(List<Color32> inColors)
        {
            colors32 = inColors == null ? null : inColors.ToArray();
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
            Vector2[] arr = uvs == null ? null : uvs.ToArray();
            switch (channel)
            {
                case 0: uv = arr; break;
                case 1: uv2 = arr; break;
                case 2: uv3 = arr; break;
                case 3: uv4 = arr; break;
                default: throw new ArgumentOutOfRangeException("channel");
            }
        }

        public void GetUVs(int channel, List<Vector2> result)
        {
            result.Clear();
            switch (channel)
            {
                case 0: result.AddRange(myUv); break;
                case 1: result.AddRange(myUv2); break;
                case 2: result.AddRange(myUv3); break;
                case 3: result.AddRange(myUv4); break;
                default: throw new ArgumentOutOfRangeException("channel");
            }
        }

        public void SetTriangles(int[] inTriangles, int submesh)
        {
            SetTriangles(inTriangles, submesh, true);
        }

        public void SetTriangles(int[] inTriangles, int submesh, bool calculateBounds)
        {
            if (submesh < 0 || submesh >= mySubMeshes.Count)
                throw new ArgumentOutOfRangeException("submesh", "Failed setting triangles. Submesh index is out of bounds.");
            int[] tris = inTriangles == null ? new int[0] : (int[])inTriangles.Clone();
            if (!CheckIndices(tris)) return;
            mySubMeshes[submesh] = tris;
            if (calculateBounds) RecalculateBounds();
        }

        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            SetTriangles(inTriangles == null ? null : inTriangles.ToArray(), submesh, true);
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= mySubMeshes.Count)
                throw new ArgumentOutOfRangeException("submesh");
            return (int[])mySubMeshes[submesh].Clone();
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            CombineMeshes(combine, mergeSubMeshes, true);
        }

        // Appends each instance's vertices (moved by its matrix when useMatrices) and its submesh's triangles.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<Vector3> norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<Vector2> uvs2 = new List<Vector2>();
            List<Color> cols = new List<Color>();
            bool hasNormals = false, hasUv = false, hasUv2 = false, hasColors = false;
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
                        hasUv2 |= ci.mesh.myUv2.Length > 0;
                        hasColors |= ci.mesh.myColors.Length > 0;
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
                        if (hasUv2) uvs2.Add(i < m.myUv2.Length ? m.myUv2[i] : Vector2.zero);
                        if (hasColors) cols.Add(i < m.myColors.Length ? m.myColors[i] : Color.white);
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
            myUv2 = uvs2.ToArray();
            myColors = cols.ToArray();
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
            m.myTangents = (Vector4[])myTangents.Clone();
            m.myUv = (Vector2[])myUv.Clone();
            m.myUv2 = (Vector2[])myUv2.Clone();
            m.myUv3 = (Vector2[])myUv3.Clone();
            m.myUv4 = (Vector2[])myUv4.Clone();
            m.myColors = (Color[])myColors.Clone();
            m.mySubMeshes = new List<int[]>();
            foreach (int[] sub in mySubMeshes) m.mySubMeshes.Add((int[])sub.Clone());
            m.myBounds = myBounds;
            m.myDynamic = myDynamic;
            return m;
        }
    }
}
