/*
 * Spawns a copy of Prefab at Start and, for each name in Poses, cross-fades its animation to that
 * clip, waits, and bakes the skinned mesh's current shape into a new Mesh; the snapshots end up in
 * Meshes in Poses order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoMeshBaker : MonoBehaviour {

    public GameObject Prefab;
    public string []Poses;
    public Mesh[]Meshes;

    void Start() {
        StartCoroutine("BakeMeshes");
    }

    IEnumerator BakeMeshes() {

        GameObject go = GameObject.Instantiate(Prefab) as GameObject;
        SkinnedMeshRenderer skmesh = go.GetComponentInChildren<SkinnedMeshRenderer>();
        Animation anim = go.GetComponentInChildren<Animation>();

        List<Mesh> meshes = new List<Mesh>();

        // Without both components, Meshes is left as it was.
        if(skmesh != null && anim != null) {
            foreach(string pose in Poses) {
                anim.CrossFade(pose, 0.1f, PlayMode.StopAll);
                yield return new WaitForSeconds(1.0f);

                Mesh mesh = new Mesh();
                skmesh.BakeMesh(mesh);
                meshes.Add(mesh);
            }
            Meshes = meshes.ToArray();
        }
    }
}
