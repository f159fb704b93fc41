/*
 * Merges all child meshes under a root into one mesh on the root's own MeshFilter, with one
 * submesh per child submesh so each child material keeps its slot. The merge runs once, from the
 * first Update after Start, after which the component disables itself. Each child is destroyed as
 * it is gathered.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MergeSubMeshes : MonoBehaviour 
{
    bool _merged;
    
    void Start()
    {
        _merged = false;
    }
    
    public void Merge(GameObject root)
    {
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Material> materials = new List<Material>();
        MeshFilter rootFilter = root.GetComponent<MeshFilter>();
        
        foreach (MeshFilter filter in root.GetComponentsInChildren<MeshFilter>())
        {
            // GetComponentsInChildren also returns the root's own filter, which is the merge
            // target and must not be fed into itself.
            if (filter == rootFilter)
                continue;
            
            materials.AddRange(filter.renderer.materials);
            
            for (int i = 0; i < filter.mesh.subMeshCount; i++)
            {
                CombineInstance ci = new CombineInstance();
                ci.mesh = filter.sharedMesh;
                ci.subMeshIndex = i;
                // Maps the child's world matrix into the root's space without the root's scale,
                // which is why the root's localScale is reset to one below.
                ci.transform = Matrix4x4.TRS(root.transform.position, root.transform.rotation, Vector3.one).inverse * filter.transform.localToWorldMatrix;
                combineInstances.Add(ci);
            }
            // Destroy is deferred to the end of the frame, so later reads in this loop still work.
            Destroy(filter.gameObject);
        }
        rootFilter.mesh = new Mesh();
        // Passing false keeps one submesh per CombineInstance, so submesh order matches the order
        // the materials were appended.
        rootFilter.mesh.CombineMeshes(combineInstances.ToArray(), false, true);
        root.renderer.materials = materials.ToArray();
        root.transform.localScale = Vector3.one;
        rootFilter.mesh.RecalculateBounds();
        rootFilter.mesh.RecalculateNormals();
        rootFilter.mesh.Optimize();
        _merged = true;
    }
    
    void Update()
    {
        if(!_merged)
        {
            Merge(gameObject);
            enabled = false;
        }
    }
}
