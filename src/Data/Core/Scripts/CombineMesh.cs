/*
 * Merges many static meshes into one combined mesh for each material, layer and lightmap index,
 * placed under a "Combined" child of a root transform. Combine starts the CombineMe coroutine. It
 * removes any earlier Combined child, sorts the source renderers into groups, builds each group's
 * mesh through CombineMeshes, and then destroys or reactivates the originals. CombineMeshes bakes
 * each source into world space and remaps its lightmap UVs into the atlas, so the combined
 * renderer can reuse the group's lightmap index. CombineMe resets the static lightmapArea total
 * and CombineMeshes adds to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombineMesh : TSingleton<CombineMesh>
{
    /// <summary>
    /// Renderers that share a material are split further by layer and lightmap index, since a
    /// combined renderer can carry only one of each.
    /// </summary>
    public class IDCombineGroup
    {
        public int layer;
        public int lightmapIndex;
        public List<MeshFilter> meshFilters;
    };

    /// <summary>
    /// One source mesh to merge: its world matrix, its renderer for the lightmap scale and offset,
    /// and the submesh that holds the group's material.
    /// </summary>
    public class IDCombineInstance
    {
        public Renderer renderer;
        public Mesh mesh;
        public Matrix4x4 transform;
        public int submeshIdx;
    };

    /// <summary>
    /// Returns the first group that matches the renderer's layer and lightmap index, or null so the
    /// caller creates one.
    /// </summary>
    private static List<MeshFilter> FindGroup(List<IDCombineGroup> groups, Renderer rend)
    {
        List<MeshFilter> meshFilters = null;
        for(int i=0;i<groups.Count;i++)
        {
            IDCombineGroup group = groups[i];
            if(group.layer == rend.gameObject.layer &&
               group.lightmapIndex == rend.lightmapIndex)
            {
                meshFilters = group.meshFilters;
                break;
            }
        }
        return meshFilters;
    }

    // Combine
    public void Combine(MeshFilter[] mesh_filters, Transform root_object)
    {
        StartCoroutine(CombineMe(mesh_filters, root_object));
    }

    static double lightmapArea = 0;

    // Combine
    public IEnumerator CombineMe(MeshFilter[] mesh_filters, Transform root_object)
    {
        // DestroyImmediate removes an earlier result at once, so it is gone before the new
        // Combined child with the same name is created.
        Transform dir = root_object.Find("Combined");
        if (dir)
            DestroyImmediate(dir.gameObject);
        
        GameObject go = new GameObject("Combined");
        dir = go.transform;
        dir.transform.parent = root_object;
        dir.transform.localPosition = Vector3.zero;

        // work out how many different meterials are there in total
        var objects_dict = new Dictionary<Material, List<IDCombineGroup>>();

        // A renderer with several materials is added to one group for each material;
        // static-batched renderers are skipped in this loop.
        for(int i=mesh_filters.Length-1;i>=0;i--)
        {
            if (mesh_filters[i].GetComponent<Renderer>().isPartOfStaticBatch)
                continue;

            var mats = mesh_filters[i].GetComponent<Renderer>().sharedMaterials;
            foreach (var mat in mats)
            {
                if (!objects_dict.ContainsKey(mat))
                {
                    objects_dict.Add(mat, new List<IDCombineGroup>());
                }

                // Sources are hidden as soon as they are grouped; the final loop decides which
                // ones come back.
                mesh_filters[i].gameObject.SetActive(false);
                mesh_filters[i].GetComponent<Renderer>().enabled = false;

                // if there is no group with same layer and lightmapIndex, we create a new one
                List<MeshFilter> groupFilters = FindGroup(objects_dict[mat], mesh_filters[i].GetComponent<Renderer>());
                if(groupFilters == null)
                {
                    IDCombineGroup group = new IDCombineGroup();
                    group.layer = mesh_filters[i].gameObject.layer;
                    group.lightmapIndex = mesh_filters[i].GetComponent<Renderer>().lightmapIndex;
                    group.meshFilters = new List<MeshFilter>();
                    groupFilters = group.meshFilters;
                    objects_dict[mat].Add(group);
                }
                groupFilters.Add(mesh_filters[i]);
            }
        }

        lightmapArea = 0;

        // Yields one frame after grouping and again after each combined mesh, spreading the work
        // over several frames.
        yield return null;
        foreach (KeyValuePair<Material, List<IDCombineGroup>> obj_pair in objects_dict)
        {
            var mat = obj_pair.Key;
            List<IDCombineGroup> groups = obj_pair.Value;
            foreach (IDCombineGroup group in groups)
            {
                List<MeshFilter> mesh_filters_list = group.meshFilters;
                var combine = new IDCombineInstance[mesh_filters_list.Count];

                Material[] materials = null;
                for (int i = 0; i < combine.Length; i++)
                {
                    if (mesh_filters_list[i] != null)
                    {
                        var combine_instance = new IDCombineInstance();

                        // prepare combine instance
                        combine_instance.mesh = mesh_filters_list[i].sharedMesh;
                        combine_instance.transform = mesh_filters_list[i].transform.localToWorldMatrix;

                        combine_instance.renderer = mesh_filters_list[i].GetComponent<Renderer>();
                        materials = mesh_filters_list[i].GetComponent<Renderer>().sharedMaterials;
                        combine_instance.submeshIdx = 0;
                        // Picks the first material slot equal to the group's material, so only
                        // that submesh is merged; the index stays 0 if no slot matches.
                        for (int j = 0; j < materials.Length; j++)
                        {
                            if (materials[j] == mat)
                            {
                                combine_instance.submeshIdx = j;
                                break;
                            }
                        }
                        combine[i] = combine_instance;
                    }
                }

                // The name records material, layer and lightmap index, for example comb_Stone_0_2.
                go = new GameObject("comb_" + mat.name + "_" + group.layer + "_" + group.lightmapIndex, typeof(MeshFilter), typeof(MeshRenderer));
                var combined_mesh_filter = go.GetComponent<MeshFilter>();

                // combine meshes
                combined_mesh_filter.sharedMesh = CombineMeshes(combine);
                yield return null;

                var combined_mesh_renderer = combined_mesh_filter.GetComponent<Renderer>();
                combined_mesh_renderer.material = mat;

                // The new object sits at the world origin with no rotation, and setting the parent
                // keeps its world pose, so vertices already baked into world space render in
                // place.
                combined_mesh_filter.transform.parent = dir;
                Renderer renderer = combined_mesh_filter.GetComponent<Renderer>();

                // apply lightmapping stuff
                renderer.lightmapIndex = group.lightmapIndex;
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                renderer.receiveShadows = false;
                combined_mesh_filter.gameObject.layer = group.layer;
            }
        }

        // remove the old meshes unless they have children, enabled colliders or particles
        for(int i=mesh_filters.Length-1; i>=0; i--)
        {
            if (mesh_filters[i] != null)
            {
                // Sources with children, an enabled collider or a particle component are
                // reactivated instead of destroyed; their renderers stay disabled.
                if (mesh_filters[i].transform.childCount > 0 || (mesh_filters[i].GetComponent<Collider>() != null && mesh_filters[i].GetComponent<Collider>().enabled) || mesh_filters[i].GetComponent<ParticleSystem>() != null || mesh_filters[i].GetComponent<ParticleEmitter>() != null)
                {
                    mesh_filters[i].gameObject.SetActive(true);
                    continue;
                }

                GameObject.Destroy(mesh_filters[i].gameObject);
            }
        }
    }
    
    static Mesh CombineMeshes(IDCombineInstance[] combine)
    {
        Mesh newMesh = new Mesh();
        List<int> _triangles = new List<int>();
        List<Vector3> _vertices = new List<Vector3>();
        List<Vector3> _normals = new List<Vector3>();
        List<Vector2> _uv1 = new List<Vector2>();
        List<Vector2> _uv2 = new List<Vector2>();

        int[] triangles = null;
        Vector3[] vertices = null;
        Vector3[] normals = null;
        Vector2[] uv1 = null;
        Vector2[] uv2 = null;

        int index_off_v = 0;

        Mesh old_mesh = null;
        foreach (var cmb in combine)
        {
            if (cmb == null || cmb.mesh == null) continue;

            // Mesh data is read again only when the mesh differs from the previous instance, so
            // consecutive instances of one mesh reuse the arrays and triangle list.
            if(old_mesh != cmb.mesh)
            {
                old_mesh = cmb.mesh;
                triangles = old_mesh.GetTriangles(cmb.submeshIdx);
                vertices = old_mesh.vertices;
                normals = old_mesh.normals;
                uv1 = old_mesh.uv;
                uv2 = old_mesh.uv2;
            }

            Matrix4x4 transform = cmb.transform;

            Vector4 uvOffset = cmb.renderer.lightmapScaleOffset;
            // Adds scale x times scale y for lightmapped renderers; for example, a 0.25 by 0.5
            // scale adds 0.125.
            if (cmb.renderer.lightmapIndex >= 0) lightmapArea += uvOffset.x * uvOffset.y;

            int[] final_triangles = new int[triangles.Length];
            // Indices are shifted past all vertices already added; for example, if the first mesh
            // had 24 vertices, index 0 of the second becomes 24.
            for (int t = 0; t < triangles.Length; t++)
                final_triangles[t] = triangles[t] + index_off_v;

            Vector3[] final_vertices = new Vector3[vertices.Length];
            for (int j = 0; j < vertices.Length; j++)
            {
                Vector4 temp = vertices[j];
                // Setting w to 1 makes the matrix's translation apply to positions.
                temp.w = 1;
                final_vertices[j] = transform * temp;
            }
            
            Vector3[] final_normals = new Vector3[normals.Length];
            for (int j = 0; j < normals.Length; j++)
            {
                Vector4 temp = normals[j];
                // Setting w to 0 drops translation, so normals are only rotated and scaled; they
                // are not renormalised.
                temp.w = 0;
                final_normals[j] = transform * temp;
            }

            // Uses the mesh's own uv2 if present, otherwise uv1, then scales and offsets it into
            // the lightmap atlas: uv (0.5, 0.5) with scale-offset (0.25, 0.25, 0.5, 0) becomes
            // (0.625, 0.125).
            Vector2[] main_uvs = (uv2.Length > 0) ? uv2 : uv1;
            Vector2[] atlas_uvs = new Vector2[main_uvs.Length];
            for (int j = 0; j < main_uvs.Length; j++)
            {
                Vector2 old_uv2 = main_uvs[j];
                old_uv2.x = old_uv2.x * uvOffset.x + uvOffset.z;
                old_uv2.y = old_uv2.y * uvOffset.y + uvOffset.w;
                atlas_uvs[j] = old_uv2;
            }
            _uv1.AddRange(uv1);
            _uv2.AddRange(atlas_uvs);
            _vertices.AddRange(final_vertices);
            _triangles.AddRange(final_triangles);
            // Short or missing uv1 and normal arrays are padded with zeros below, so every channel
            // matches the vertex count that Mesh requires.
            _normals.AddRange(final_normals);
            while (_uv1.Count < _vertices.Count) _uv1.Add(Vector2.zero);
            while (_uv2.Count < _vertices.Count) _uv2.Add(Vector2.zero);
            while (_normals.Count < _vertices.Count) _normals.Add(Vector3.zero);

            index_off_v += cmb.mesh.vertices.Length;
        }
                
        // Indices above 65535 do not fit in 16 bits, so 32-bit indices are switched on before the
        // vertices are assigned.
        if (_vertices.Count > 65535)
            newMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        newMesh.vertices = _vertices.ToArray();
        newMesh.normals = _normals.ToArray();

        newMesh.uv = _uv1.ToArray();
        newMesh.uv2 = _uv2.ToArray();
        // Triangles are assigned after the vertices because Mesh checks the indices against the
        // current vertex count.
        newMesh.triangles = _triangles.ToArray();
        
        newMesh.RecalculateBounds();
        return newMesh;
    }
}
