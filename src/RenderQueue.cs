/*
 * Sets this renderer's material render queue to the chosen base plus _Offset, e.g. Transparent
 * with offset 5 gives 3005. Runs on Awake or from the Refresh context menu.
 */
using UnityEngine;

public class RenderQueue : MonoBehaviour 
{
    public int _Offset;
    public RenderQueueType _Type = RenderQueueType.Geometry;

    public enum RenderQueueType
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
        Overlay = 4000,
        Bullets = 4500,
        Cubefonts = 4550,
        FadeOverlay = 4600,
    }
    
    void Awake() 
    {
        Refresh();
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null)
        {
            // The returned material replaces sharedMaterial.
            r.sharedMaterial = DynamicBatchManager.singleton.SetCustomQueue(r.sharedMaterial, (int)_Type + _Offset);
        }
    }
}
