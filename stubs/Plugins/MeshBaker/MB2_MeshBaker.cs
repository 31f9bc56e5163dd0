// Stand-in for the MeshBaker plugin: MB2_MeshBaker, which combines the meshes of many objects into one mesh.
// AddDeleteGameObjects and UpdateGameObjects take a world-space copy of each object's mesh; Apply writes the
// copies into the combined mesh. The combined mesh sits on resultSceneObject, placed at the origin.
using System.Collections.Generic;
using UnityEngine;

public class MB2_MeshBaker : MonoBehaviour
{
    public MB2_TextureBakeResults textureBakeResults;
    public GameObject resultSceneObject;

    class Source
    {
        public GameObject go;
        public Mesh mesh;
        public Material material;
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector4[] tangents;
        public Vector2[] uv;
        public int[] triangles;
        public bool hasNormals, hasTangents, hasUV;
    }

    readonly List<Source> m_Sources = new List<Source>();
    Mesh m_Mesh;
    // Set when objects were added or removed: the next Apply rewrites every channel, whatever its flags say.
    bool m_LayoutChanged = true;
    bool m_RecalcBounds = true;

    public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs)
    {
        return AddDeleteGameObjects(gos, deleteGOs, true, false);
    }

    // Deletions are done first. fixOutOfBoundUVs is not needed here: no texture is tiled into the atlas.
    public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource, bool fixOutOfBoundUVs)
    {
        bool ok = true;
        if (deleteGOs != null)
        {
            foreach (GameObject go in deleteGOs)
            {
                Source s = Find(go);
                if (s == null)
                {
                    Debug.LogWarning("MB2_MeshBaker: " + go + " is not in the combined mesh.");
                    ok = false;
                    continue;
                }
                m_Sources.Remove(s);
                m_LayoutChanged = true;
            }
        }
        if (gos != null)
        {
            foreach (GameObject go in gos)
            {
                MeshFilter mf = go != null ? go.GetComponent<MeshFilter>() : null;
                if (mf == null || mf.sharedMesh == null)
                {
                    Debug.LogError("MB2_MeshBaker: " + go + " has no MeshFilter with a mesh.");
                    ok = false;
                    continue;
                }
                if (Find(go) != null)
                {
                    Debug.LogWarning("MB2_MeshBaker: " + go + " is already in the combined mesh.");
                    ok = false;
                    continue;
                }
                Renderer r = go.GetComponent<Renderer>();
                Source s = new Source { go = go, mesh = mf.sharedMesh, material = r != null ? r.sharedMaterial : null };
                Bake(s);
                m_Sources.Add(s);
                m_LayoutChanged = true;
                if (disableRendererInSource && r != null)
                {
                    r.enabled = false;
                }
            }
        }
        return ok;
    }

    // Takes a new copy of the objects' meshes where they now are; Apply shows it.
    public void UpdateGameObjects(GameObject[] gos, bool recalcBounds)
    {
        foreach (GameObject go in gos)
        {
            Source s = Find(go);
            if (s == null)
            {
                Debug.LogWarning("MB2_MeshBaker: " + go + " is not in the combined mesh.");
                continue;
            }
            int count = s.vertices.Length;
            Bake(s);
            m_LayoutChanged |= s.vertices.Length != count;
        }
        m_RecalcBounds |= recalcBounds;
    }

    public void ClearMesh()
    {
        m_Sources.Clear();
        m_LayoutChanged = true;
        if (m_Mesh != null)
        {
            m_Mesh.Clear();
        }
    }

    public void Apply()
    {
        Apply(true, true, true, true, true, true, true, true, false);
    }

    // colors, uv1, uv2 and bones are not combined.
    public void Apply(bool triangles, bool vertices, bool normals, bool tangents, bool uvs, bool colors, bool uv1, bool uv2, bool bones)
    {
        Mesh mesh = GetMesh();
        if (m_LayoutChanged)
        {
            mesh.Clear();
            triangles = vertices = normals = tangents = uvs = true;
        }
        if (vertices)
        {
            mesh.vertices = Gather(s => s.vertices, s => true);
        }
        if (normals)
        {
            mesh.normals = Gather(s => s.normals, s => s.hasNormals);
        }
        if (tangents)
        {
            mesh.tangents = Gather(s => s.tangents, s => s.hasTangents);
        }
        if (uvs)
        {
            mesh.uv = Gather(s => s.uv, s => s.hasUV);
        }
        if (triangles)
        {
            List<int> tris = new List<int>();
            int offset = 0;
            foreach (Source s in m_Sources)
            {
                foreach (int t in s.triangles)
                {
                    tris.Add(t + offset);
                }
                offset += s.vertices.Length;
            }
            mesh.triangles = tris.ToArray();
        }
        if (vertices && (m_RecalcBounds || m_LayoutChanged))
        {
            mesh.RecalculateBounds();
        }
        Renderer r = resultSceneObject.GetComponent<Renderer>();
        if (r != null)
        {
            r.sharedMaterial = textureBakeResults != null && textureBakeResults.resultMaterial != null
                ? textureBakeResults.resultMaterial
                : m_Sources.Count > 0 ? m_Sources[0].material : null;
        }
        m_LayoutChanged = false;
        m_RecalcBounds = false;
    }

    // The combined mesh, made with resultSceneObject when first asked for.
    Mesh GetMesh()
    {
        if (resultSceneObject == null)
        {
            resultSceneObject = new GameObject("CombinedMesh-" + name);
        }
        MeshFilter mf = resultSceneObject.GetComponent<MeshFilter>();
        if (mf == null)
        {
            mf = resultSceneObject.AddComponent<MeshFilter>();
        }
        if (resultSceneObject.GetComponent<Renderer>() == null)
        {
            resultSceneObject.AddComponent<MeshRenderer>();
        }
        if (m_Mesh == null)
        {
            m_Mesh = new Mesh();
            m_Mesh.name = "CombinedMesh-" + name;
        }
        mf.sharedMesh = m_Mesh;
        return m_Mesh;
    }

    Source Find(GameObject go)
    {
        // By reference: a destroyed object compares equal to null, and it must still be found to be deleted.
        return m_Sources.Find(s => ReferenceEquals(s.go, go));
    }

    // Copies the source mesh into world space, with its UVs moved into the material's atlas rectangle.
    void Bake(Source s)
    {
        Matrix4x4 m = s.go.transform.localToWorldMatrix;
        Matrix4x4 n = m.inverse.transpose;
        Vector3[] vertices = s.mesh.vertices;
        Vector3[] normals = s.mesh.normals;
        Vector4[] tangents = s.mesh.tangents;
        Vector2[] uv = s.mesh.uv;
        s.hasNormals = normals.Length > 0;
        s.hasTangents = tangents.Length > 0;
        s.hasUV = uv.Length > 0;
        Rect rect = textureBakeResults != null ? textureBakeResults.GetUVRect(s.material) : new Rect(0, 0, 1, 1);
        s.vertices = new Vector3[vertices.Length];
        s.normals = new Vector3[vertices.Length];
        s.tangents = new Vector4[vertices.Length];
        s.uv = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            s.vertices[i] = m.MultiplyPoint3x4(vertices[i]);
            if (i < normals.Length)
            {
                s.normals[i] = n.MultiplyVector(normals[i]).normalized;
            }
            if (i < tangents.Length)
            {
                Vector3 t = m.MultiplyVector(new Vector3(tangents[i].x, tangents[i].y, tangents[i].z)).normalized;
                s.tangents[i] = new Vector4(t.x, t.y, t.z, tangents[i].w);
            }
            if (i < uv.Length)
            {
                s.uv[i] = new Vector2(rect.x + uv[i].x * rect.width, rect.y + uv[i].y * rect.height);
            }
        }
        s.triangles = s.mesh.triangles;
    }

    // One channel of all sources in order; empty when no source mesh has it, zeros for those that lack it.
    T[] Gather<T>(System.Func<Source, T[]> channel, System.Predicate<Source> has)
    {
        List<T> all = new List<T>();
        if (!m_Sources.Exists(has))
        {
            return all.ToArray();
        }
        foreach (Source s in m_Sources)
        {
            all.AddRange(channel(s));
        }
        return all.ToArray();
    }
}
