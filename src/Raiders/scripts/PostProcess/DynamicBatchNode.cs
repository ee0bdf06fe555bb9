using UnityEngine;
using System;

/// <summary>
/// The idea of this class is to make it easier to create a batch, because that one has to be manually added
/// And to make it possible to sort the sprites in a batch
/// </summary>
public class DynamicBatchNode : MonoBehaviour
{
    public static event Action<DynamicBatchNode, Material> CreateNodeEvent;        // Action event for creating new batch node
    public static event Action<DynamicBatchNode, Material> DestroyNodeEvent;       // Action event for destroying batch node

    /// <summary>
    /// Read only when a node creates a new batch. It is added to 4000 to form the render queue.
    /// </summary>
    public int _SortingOrder;   // This sorting oder has to be unique to overwrite sorting order based on distance from camera

    // Needed for the batch to dynamically update the sprite
    private Material m_Material;
    private ZALNORIA_QuadSpriteAnimations m_Sprite;
    private Transform m_CoTransform;

    //---------------------------------
    public Transform CoTransform
    {
        get
        {
            return m_CoTransform;
        }
    }

    //---------------------------------
    public bool IsAnimated
    {
        get
        {
            return m_Sprite != null;
        }
    }

    //---------------------------------
    public Vector2[] UV
    {
        get
        {
            // Needs a ZALNORIA_QuadSpriteAnimations component. Check IsAnimated first, or this
            // throws.
            return m_Sprite.UV;
        }
    }
    //---------------------------------
    // Unity
    //---------------------------------
	void Awake()
    {
        m_CoTransform = transform;
        m_Sprite = gameObject.GetComponent<ZALNORIA_QuadSpriteAnimations>();
        Renderer coRenderer = GetComponent<Renderer>();
        // Hidden because the batch object draws this sprite instead.
        coRenderer.enabled = false;              // Just to be sure
        // sharedMaterial avoids a per-instance copy, so every node on the same material gives the
        // manager the same dictionary key.
        m_Material = coRenderer.sharedMaterial;                // Need material to sort renderqueue
    }

    //---------------------------------
    void OnEnable()
    {
        // A node joins a batch only if a manager is already subscribed when the node is enabled.
        // Later managers never see it.
        if (CreateNodeEvent != null)
        {
            CreateNodeEvent(this, m_Material);
        }
    }

    //---------------------------------
    void OnDisable()
    {
        // A node with no material was never added, so no remove is raised.
        if (DestroyNodeEvent != null && m_Material != null)
        {
            DestroyNodeEvent(this, m_Material);
        }
    }
}
