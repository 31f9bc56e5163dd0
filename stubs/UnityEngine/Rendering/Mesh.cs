// Stand-in for the Unity engine: Mesh and MeshFilter. A mesh keeps its vertex data and sub-meshes
// and computes its bounds and normals for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_UV = new Vector2[0];
        Vector2[] m_UV2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        int[][] m_SubMeshes = { new int[0] };
        MeshTopology[] m_Topologies = { MeshTopology.Triangles };
        Bounds m_Bounds;

        public Mesh() { }

        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
        public bool isReadable { get { return true; } }

        // Setting vertices keeps the bounds, except on a mesh that had none, as Unity does; the
        // other vertex arrays follow a change in the vertex count.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                bool first = m_Vertices.Length == 0;
                m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                int n = m_Vertices.Length;
                if (m_Normals.Length > 0 && m_Normals.Length != n) Array.Resize(ref m_Normals, n);
                if (m_Tangents.Length > 0 && m_Tangents.Length != n) Array.Resize(ref m_Tangents, n);
                if (m_UV.Length > 0 && m_UV.Length != n) Array.Resize(ref m_UV, n);
                if (m_UV2.Length > 0 && m_UV2.Length != n) Array.Resize(ref m_UV2, n);
                if (m_Colors.Length > 0 && m_Colors.Length != n) Array.Resize(ref m_Colors, n);
                if (m_BoneWeights.Length > 0 && m_BoneWeights.Length != n) Array.Resize(ref m_BoneWeights, n);
                if (first) RecalculateBounds();
            }
        }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Checked(value, m_Normals, "normals"); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Checked(value, m_Tangents, "tangents"); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = Checked(value, m_UV, "uv"); } }
        public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = Checked(value, m_UV2, "uv2"); } }
        public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Checked(value, m_Colors, "colors"); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = Checked(value, m_BoneWeights, "boneWeights"); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = value != null ? (Matrix4x4[])value.Clone() : new Matrix4x4[0]; } }

        // Per-vertex arrays must match the vertex count (or be empty); Unity refuses others.
        T[] Checked<T>(T[] value, T[] current, string what)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length == m_Vertices.Length) return (T[])value.Clone();
            Debug.LogError("Mesh." + what + " is too small or too large. The supplied array needs to be the same size as the Mesh.vertices array.");
            return current;
        }

        // All sub-meshes' triangles; setting them makes a single sub-mesh and recalculates the bounds.
        public int[] triangles
        {
            get { return m_SubMeshes.Where((s, i) => m_Topologies[i] == MeshTopology.Triangles).SelectMany(s => s).ToArray(); }
            set
            {
                if (!IndicesFit(value, "triangles")) return;
                m_SubMeshes = new[] { (int[])value.Clone() };
                m_Topologies = new[] { MeshTopology.Triangles };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
            set
            {
                int old = m_SubMeshes.Length;
                Array.Resize(ref m_SubMeshes, Math.Max(0, value));
                Array.Resize(ref m_Topologies, Math.Max(0, value));
                for (int i = old; i < m_SubMeshes.Length; i++) m_SubMeshes[i] = new int[0];
            }
        }

        bool IndicesFit(int[] indices, string what)
        {
            if (indices == null) return false;
            if (indices.Any(i => i < 0 || i >= m_Vertices.Length))
            {
                Debug.LogError("Mesh." + what + " are referencing out of bounds vertices.");
                return false;
            }
            return true;
        }

        bool SubMeshExists(int submesh)
        {
            if (submesh >= 0 && submesh < m_SubMeshes.Length) return true;
            Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
            return false;
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Length) { Debug.LogError("Failed getting triangles. Submesh index is out of bounds."); return new int[0]; }
            return m_Topologies[submesh] == MeshTopology.Triangles ? (int[])m_SubMeshes[submesh].Clone() : new int[0];
        }
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (!SubMeshExists(submesh) || !IndicesFit(triangles, "triangles")) return;
            m_SubMeshes[submesh] = (int[])triangles.Clone();
            m_Topologies[submesh] = MeshTopology.Triangles;
            RecalculateBounds();
        }
        public int[] GetIndices(int submesh) { return submesh >= 0 && submesh < m_SubMeshes.Length ? (int[])m_SubMeshes[submesh].Clone() : new int[0]; }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            if (!SubMeshExists(submesh) || !IndicesFit(indices, "indices")) return;
            m_SubMeshes[submesh] = (int[])indices.Clone();
            m_Topologies[submesh] = topology;
            RecalculateBounds();
        }
        public MeshTopology GetTopology(int submesh) { return m_Topologies[submesh]; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex gets the normalized sum of the normals of the triangles that use it.
        public void RecalculateNormals()
        {
            var sums = new Vector3[m_Vertices.Length];
            for (int s = 0; s < m_SubMeshes.Length; s++)
            {
                if (m_Topologies[s] != MeshTopology.Triangles) continue;
                int[] t = m_SubMeshes[s];
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 n = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                    sums[t[i]] += n; sums[t[i + 1]] += n; sums[t[i + 2]] += n;
                }
            }
            for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
            m_Normals = sums;
        }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0]; m_BoneWeights = new BoneWeight[0];
            m_SubMeshes = new[] { new int[0] };
            m_Topologies = new[] { MeshTopology.Triangles };
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void Optimize() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLogerReadable) { }

        // Appends the given meshes, moved by their matrices, into this one.
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var vertices = new List<Vector3>(); var normals = new List<Vector3>(); var tangents = new List<Vector4>();
            var uv = new List<Vector2>(); var uv2 = new List<Vector2>(); var colors = new List<Color>();
            var subMeshes = new List<List<int>>();
            bool anyNormals = false, anyTangents = false, anyUV = false, anyUV2 = false, anyColors = false;
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int n = m.m_Vertices.Length, offset = vertices.Count;
                Matrix4x4 matrix = useMatrices ? ci.transform : Matrix4x4.identity;
                anyNormals |= m.m_Normals.Length == n && n > 0; anyTangents |= m.m_Tangents.Length == n && n > 0;
                anyUV |= m.m_UV.Length == n && n > 0; anyUV2 |= m.m_UV2.Length == n && n > 0; anyColors |= m.m_Colors.Length == n && n > 0;
                for (int i = 0; i < n; i++)
                {
                    vertices.Add(matrix.MultiplyPoint3x4(m.m_Vertices[i]));
                    normals.Add(m.m_Normals.Length == n ? matrix.MultiplyVector(m.m_Normals[i]).normalized : Vector3.zero);
                    if (m.m_Tangents.Length == n)
                    {
                        Vector3 t = matrix.MultiplyVector(new Vector3(m.m_Tangents[i].x, m.m_Tangents[i].y, m.m_Tangents[i].z)).normalized;
                        tangents.Add(new Vector4(t.x, t.y, t.z, m.m_Tangents[i].w));
                    }
                    else tangents.Add(Vector4.zero);
                    uv.Add(m.m_UV.Length == n ? m.m_UV[i] : Vector2.zero);
                    uv2.Add(m.m_UV2.Length == n ? m.m_UV2[i] : Vector2.zero);
                    colors.Add(m.m_Colors.Length == n ? m.m_Colors[i] : Color.white);
                }
                int[] indices = ci.subMeshIndex >= 0 && ci.subMeshIndex < m.m_SubMeshes.Length ? m.m_SubMeshes[ci.subMeshIndex] : new int[0];
                if (!mergeSubMeshes || subMeshes.Count == 0) subMeshes.Add(new List<int>());
                subMeshes[subMeshes.Count - 1].AddRange(indices.Select(i => i + offset));
            }
            Clear();
            m_Vertices = vertices.ToArray();
            m_Normals = anyNormals ? normals.ToArray() : new Vector3[0];
            m_Tangents = anyTangents ? tangents.ToArray() : new Vector4[0];
            m_UV = anyUV ? uv.ToArray() : new Vector2[0];
            m_UV2 = anyUV2 ? uv2.ToArray() : new Vector2[0];
            m_Colors = anyColors ? colors.ToArray() : new Color[0];
            if (subMeshes.Count > 0)
            {
                m_SubMeshes = subMeshes.Select(s => s.ToArray()).ToArray();
                m_Topologies = m_SubMeshes.Select(s => MeshTopology.Triangles).ToArray();
            }
            RecalculateBounds();
        }

        internal Mesh Copy(string copyName)
        {
            var m = new Mesh { name = copyName };
            m.m_Vertices = (Vector3[])m_Vertices.Clone(); m.m_Normals = (Vector3[])m_Normals.Clone(); m.m_Tangents = (Vector4[])m_Tangents.Clone();
            m.m_UV = (Vector2[])m_UV.Clone(); m.m_UV2 = (Vector2[])m_UV2.Clone(); m.m_Colors = (Color[])m_Colors.Clone();
            m.m_BoneWeights = (BoneWeight[])m_BoneWeights.Clone(); m.m_Bindposes = (Matrix4x4[])m_Bindposes.Clone();
            m.m_SubMeshes = m_SubMeshes.Select(s => (int[])s.Clone()).ToArray();
            m.m_Topologies = (MeshTopology[])m_Topologies.Clone();
            m.m_Bounds = m_Bounds;
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        int m_MeshOwner;

        // The first read makes a copy of the shared mesh that belongs to this filter alone.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && m_MeshOwner != GetInstanceID())
                {
                    m_Mesh = m_Mesh.Copy(m_Mesh.name + " Instance");
                    m_MeshOwner = GetInstanceID();
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_MeshOwner = GetInstanceID(); }
        }
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_MeshOwner = 0; } }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
}
