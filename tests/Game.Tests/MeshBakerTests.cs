/*
 * Checks mesh-baker samples by building scenes in code and advancing the engine with EngineHost.
 * Each test resets the host, makes quads through Quad, attaches a baker and a sample, steps
 * frames, and then reads the result through Combined. The first two tests move or spawn objects
 * between steps. The third uses Click to press and release the mouse on an on-screen button.
 */
using UnityEngine;
using Xunit;

public class MeshBakerTests
{
    /// <summary>
    /// Builds a unit quad at the given position, with four vertices and two triangles, so each quad
    /// adds 4 vertices and 6 indices to a combined mesh.
    /// </summary>
    static GameObject Quad(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var mesh = new Mesh();
        mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(1f, 1f, 0f) };
        mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static Mesh Combined(MB2_MeshBaker baker) { return baker.resultSceneObject.GetComponent<MeshFilter>().sharedMesh; }

    [Fact]
    public void TheExampleBakerCombinesTheObjectsItWasGiven()
    {
        EngineHost.Reset();
        MB2_MeshBaker baker = new GameObject("Baker").AddComponent<MB2_MeshBaker>();
        MB_Example example = new GameObject("Example").AddComponent<MB_Example>();
        example.meshbaker = baker;
        example.objsToCombine = new[] { Quad("A", new Vector3(10f, 0f, 0f)), Quad("B", new Vector3(0f, 5f, 0f)) };
        EngineHost.Step(0.02f);

        Mesh combined = Combined(baker);
        // Two quads give 4 + 4 = 8 vertices and 6 + 6 = 12 indices. Vertices are in world space,
        // so A's corner (1, 1, 0) at (10, 0, 0) lands at (11, 1, 0), and B's (0, 1, 0) at (0, 5,
        // 0) lands at (0, 6, 0).
        Assert.Equal(8, combined.vertices.Length);
        Assert.Equal(12, combined.triangles.Length);
        Assert.Contains(new Vector3(11f, 1f, 0f), combined.vertices);
        Assert.Contains(new Vector3(0f, 6f, 0f), combined.vertices);

        // LateUpdate keeps the combined mesh on the moving objects.
        example.objsToCombine[0].transform.position = new Vector3(20f, 0f, 0f);
        EngineHost.Step(0.02f);
        Assert.Contains(new Vector3(21f, 1f, 0f), Combined(baker).vertices);
    }

    [Fact]
    public void TheDynamicExampleTakesObjectsOutOfTheCombinedMeshAndPutsThemBack()
    {
        EngineHost.Reset();
        GameObject prefab = new GameObject("Prefab");
        prefab.transform.position = new Vector3(0f, -100f, 0f);
        Quad("Model", Vector3.zero).transform.parent = prefab.transform;
        GameObject bakerObject = new GameObject("Baker");
        MB2_MeshBaker baker = bakerObject.AddComponent<MB2_MeshBaker>();
        bakerObject.AddComponent<MB_DynamicAddDeleteExample>().prefab = prefab;

        EngineHost.Step(0.1f);
        // 625 quads of 4 vertices each give 2500 vertices. After 15 steps of 0.1 s, 209 quads are
        // out of the mesh (416 × 4 = 1664), and after 15 more steps every quad is back.
        Assert.Equal(625 * 4, Combined(baker).vertices.Length);

        EngineHost.Run(15, 0.1f);
        Assert.Equal((625 - 209) * 4, Combined(baker).vertices.Length);

        EngineHost.Run(15, 0.1f);
        Assert.Equal(625 * 4, Combined(baker).vertices.Length);
    }

    // The sample bakes when its button, the second GUILayout row, is clicked; a click on the
    // label above it bakes nothing.
    [Fact]
    public void TheRuntimeSampleBakesWhenItsButtonIsClicked()
    {
        EngineHost.Reset();
        GameObject target = new GameObject("Target");
        MB2_MeshBaker baker = target.AddComponent<MB2_MeshBaker>();
        MB2_TextureBaker textureBaker = target.AddComponent<MB2_TextureBaker>();
        textureBaker.objsToMesh.Add(Quad("A", Vector3.zero));
        textureBaker.objsToMesh.Add(Quad("B", new Vector3(0f, 5f, 0f)));
        new GameObject("Sample").AddComponent<BakeTexturesAtRuntime>().target = target;

        // Mouse positions count from the bottom of the screen. Screen.height - 10 is therefore 10
        // pixels below the top, on the label row, and Screen.height - 30 is on the button row
        // under it.
        Click(new Vector3(300f, Screen.height - 10f, 0f));
        bool bakedByLabel = textureBaker.textureBakeResults != null;
        Click(new Vector3(300f, Screen.height - 30f, 0f));

        Assert.False(bakedByLabel);
        Assert.NotNull(textureBaker.textureBakeResults);
        // The mesh baker must hold the very result object the texture baker produced.
        Assert.Same(textureBaker.textureBakeResults, baker.textureBakeResults);
        Assert.Equal(8, Combined(baker).vertices.Length);
    }

    static void Click(Vector3 position)
    {
        EngineHost.SetMousePosition(position);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step(0.02f);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step(0.02f);
    }
}
