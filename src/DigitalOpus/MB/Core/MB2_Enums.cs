/*
 * Option enumerations for mesh and texture baking, plus a delegate that reports progress as a
 * message and a number.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB2_ValidationLevel{none, quick, robust}
	
	public enum MB_RenderType{meshRenderer,skinnedMeshRenderer}
    
    public enum MB_OutputOptions{
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

	/// <summary>
	/// Defines the algorithms for packing the combined texture atlas.
	/// </summary>
	public enum MB2_PackingAlgorithmEnum{UnitysPackTextures,MeshBakerTexturePacker}

    public enum MB_ObjsToCombineTypes{prefabOnly, sceneObjOnly, dontCare};
    /// <summary>
    /// Overlaps MB_OutputOptions but omits atlas-only baking and orders members differently, so
    /// equally named values have different integers.
    /// </summary>
    public enum MB2_OutputOptions{ bakeIntoSceneObject,bakeMeshAssetsInPlace,bakeIntoPrefab}

    public delegate void ProgressUpdateDelegate(string msg, float progress);
}
