using UnityEngine;

[RequireComponent (typeof(TextMesh), typeof(MeshRenderer))]
public class LocalizationTextMeshNoResize : LocalizationTextMesh
{
    /// <summary>
    /// characterSize stays as font setup left it; _MaxSize and _MaxCharacterSize are ignored.
    /// </summary>
    protected override void UpdateCharacterSize()
    {
        // NO RESIZE!!!
    }

    protected override void OnDrawGizmos()
    {
        // NO RESIZE, NO GIZMOS :P!!!
    }
}
