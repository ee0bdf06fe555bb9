using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class manages all instances of DynamicBatchObjects so that we can batch multiple billboards together
/// The main reason to do this is to reduce draw calls and draw more sprites at once
/// As long as the sprites use the same atlas and material, they can be dynamically batched together
/// </summary>
public class DynamicBatchManager : TSingleton<DynamicBatchManager>
{
    /// <summary>
    /// Keyed by the source shared material, not the queued copy. All nodes sharing one material
    /// join the same batch, whatever their own sorting order.
    /// </summary>
    private Dictionary<Material, DynamicBatchObject> m_BatchDict = new Dictionary<Material, DynamicBatchObject>();                  // For every material there is one batch object, i.e. draw call
    private Dictionary<Material, Dictionary<int, Material>> m_vQueuedMaterialsDict = new Dictionary<Material, Dictionary<int, Material>>();   // Dictionary with material and rendering queues where we created a different material so we can change the rendering queue

    //----------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        
        // Only the instance held as singleton subscribes, so the static events never get a second
        // handler from another instance.
        if (singleton == this)
        {
            DynamicBatchNode.CreateNodeEvent += EvCreateNode;
            DynamicBatchNode.DestroyNodeEvent += EvDestroyNode;
        }
    }

    //----------------------------------------------
    protected override void OnDestroy()
    {
        // Unsubscribe before clearing so the static events keep no reference to this destroyed
        // manager.
        if (singleton == this)
        {
            DynamicBatchNode.CreateNodeEvent -= EvCreateNode;
            DynamicBatchNode.DestroyNodeEvent -= EvDestroyNode;
            Clear();
        }

        base.OnDestroy();
    }

    //----------------------------------------------
    private void EvCreateNode(DynamicBatchNode node, Material material)
    {
        DynamicBatchObject batchObject = null;

        // Error.Check
        if (material != null && node != null)
        {
            // Does batch object with this material already exist?
            if (m_BatchDict.ContainsKey(material))
            {
                batchObject = m_BatchDict[material];
            }
            // If not create a new one and add it to the dictionary
            else
            {
                GameObject goBatchObjet = new GameObject(material.name, typeof(DynamicBatchObject));
                // The queue comes from the first node that creates the batch. For example, sorting
                // order 5 gives queue 4005. Later nodes with the same material reuse this batch
                // and its queue.
                Material newMaterial = SetCustomQueue(material, 4000 + node._SortingOrder);

                //Set texture properties for pixelation
                if (newMaterial.mainTexture)
                {
                    // The copy shares the texture with the source material, so these settings
                    // affect every user of that texture.
                    newMaterial.mainTexture.wrapMode = TextureWrapMode.Clamp;

                    if (PixelFX.PixelizeEnabled)
                    {
                        // A negative bias picks sharper mip levels. The stronger bias applies only
                        // while pixelation is on.
                        newMaterial.mainTexture.mipMapBias = -2;
                    }
                    else
                    {
                        newMaterial.mainTexture.mipMapBias = -0.5f;
                    }
                }

                newMaterial.renderQueue = 4000 + node._SortingOrder;

                goBatchObjet.GetComponent<Renderer>().material = newMaterial;
                goBatchObjet.transform.parent = transform;              // Hierachy
                goBatchObjet.layer = node.gameObject.layer;             // Layer

                batchObject = goBatchObjet.GetComponent<DynamicBatchObject>();
                batchObject._Material = newMaterial;

                // Store under the original material so later nodes, which pass the shared
                // material, find this batch.
                m_BatchDict.Add(material, batchObject);
            }

            // If we found the batch object add the node to it
            if (batchObject != null)
            {
                batchObject.AddNode(node);
            }
        }
    }

    //----------------------------------------------
    private void EvDestroyNode(DynamicBatchNode node, Material material)
    {
        // Null or unknown materials are ignored, so a node whose batch was already cleared is a
        // no-op.
        if (material != null && m_BatchDict.ContainsKey(material))
        {
            DynamicBatchObject batchObject = m_BatchDict[material];

            if (batchObject != null && node != null)
            {
                batchObject.RemoveNode(node);
            }
        }
    }

    //----------------------------------------------
    /// <summary>
    /// Destroys all batches and clears the dictionary
    /// This is necessary when changing levels to remove references to the old level
    /// </summary>
    private void Clear()
    {
        Dictionary<Material, DynamicBatchObject>.Enumerator enumerator = m_BatchDict.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Batch objects may already be destroyed by Unity on a scene change. Unity's null
            // check skips them.
            if (enumerator.Current.Value != null)
            {
                if (enumerator.Current.Value.gameObject)
                {
                    Destroy(enumerator.Current.Value.gameObject);
                }
            }
        }


        // The dictionary is cleared only after the loop, because changing it while enumerating
        // would throw.
        m_BatchDict.Clear();
        ClearQueuedMaterials();
    }

    //----------------------------------------------
    /// <summary>
    /// Destroys all queued materials and clears the dictionary of references
    /// </summary>
    void ClearQueuedMaterials()
    {
        Dictionary<Material, Dictionary<int, Material>>.Enumerator enumMaterial = m_vQueuedMaterialsDict.GetEnumerator();
        while (enumMaterial.MoveNext())
        {
            Dictionary<int, Material>.Enumerator enumQueue = enumMaterial.Current.Value.GetEnumerator();
            while (enumQueue.MoveNext())
            {
                if (enumQueue.Current.Value)
                {
                    Destroy(enumQueue.Current.Value);
                }
            }

            enumMaterial.Current.Value.Clear();
        }

        m_vQueuedMaterialsDict.Clear();
    }

    //----------------------------------------------
    /// <summary>
    /// Set custom rendering queue for DynamicBatchObject creation
    /// If they are in the same rendering queue, they can not be sorted
    /// If the sorting layer is sorted by queue but the queue is the same, it is sorted by distance from the camera, which we dont want
    /// </summary>
    public Material SetCustomQueue(Material material, int nRenderQueue)
    {
        // Returns null when material is null.
        Material renderQueueMaterial = null;

        if (material != null)
        {
            // Create dictionary to search for alternative materials
            if (!m_vQueuedMaterialsDict.ContainsKey(material))
            {
                // One inner dictionary per source material, holding one copy per queue value.
                m_vQueuedMaterialsDict.Add(material, new Dictionary<int, Material>());
            }

            // Does material with this rendering queue exist?
            if (m_vQueuedMaterialsDict[material].ContainsKey(nRenderQueue))
            {
                renderQueueMaterial = m_vQueuedMaterialsDict[material][nRenderQueue];
            }
            // If not create a new one
            else
            {
                // Work on a copy so changing the queue never alters the shared source material
                // asset. Repeated requests for the same queue reuse the cached copy.
                renderQueueMaterial = new Material(material);
                renderQueueMaterial.renderQueue = nRenderQueue;

                m_vQueuedMaterialsDict[material].Add(nRenderQueue, renderQueueMaterial);
            }
        }

        return renderQueueMaterial;
    }
}
