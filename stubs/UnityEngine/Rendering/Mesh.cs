// Stand-in for the Unity engine: Mesh and MeshFilter. A mesh keeps its vertex data and sub-meshes
// and computes its bounds for real.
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
        int[][] m_SubMeshes = { new int[0] };
        MeshTopology[] m_Topologies = { MeshTopology.Triangles };
        Bounds m_Bounds;

        public Mesh() { }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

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
                if (first) RecalculateBounds();
            }
        }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Checked(value, m_Normals, "normals"); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Checked(value, m_Tangents, "tangents"); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = Checked(value, m_UV, "uv"); } }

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

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout is ignored, and every array is emptied either way; in Unity the data is
        /// cleared too, and the flag only decides whether the vertex attribute layout is kept for
        /// reuse.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_UV = new Vector2[0];
            m_SubMeshes = new[] { new int[0] };
            m_Topologies = new[] { MeshTopology.Triangles };
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
}
