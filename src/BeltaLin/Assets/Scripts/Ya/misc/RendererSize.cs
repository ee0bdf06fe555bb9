/*
 * Logs the world-space bounds size of this object's renderer at Start, or on demand from the
 * component's context menu.
 */
using UnityEngine;

public class RendererSize : MonoBehaviour
{
    [ContextMenu("Print Size")]
    void Start ()
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null)
        {
            print(r.bounds.size);
        }	
	}
}
