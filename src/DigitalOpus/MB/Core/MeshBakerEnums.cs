/// <summary>
/// Mesh-baking enums for which objects to combine, lightmap UV2 handling, log levels, output
/// targets, packing algorithm and renderer type, plus a progress delegate.
/// </summary>
public enum MB_ObjsToCombineTypes
{
    prefabOnly,
    sceneObjOnly,
    dontCare
}

public delegate void ProgressUpdateDelegate(string msg, float progress);

namespace DigitalOpus.MB.Core
{
    public enum MB2_LightmapOptions
    {
        preserve_current_lightmapping,
        ignore_UV2,
        copy_UV2_unchanged,
        generate_new_UV2_layout
    }

    /// <summary>
    /// Levels rise from none to info, so comparing against a threshold can filter messages.
    /// </summary>
    public enum MB2_LogLevel
    {
        none,
        error,
        warn,
        info
    }

    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab
    }

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures,
        MeshBakerTexturePacker
    }

    /// <summary>
    /// Same names as MB2_OutputOptions but different values (bakeIntoPrefab is 0 here and 2 there),
    /// so convert by name, not by cast.
    /// </summary>
    public enum MB_OutputOptions
    {
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer
    }
}
