/*
 * Spawns a randomly chosen particle prefab at a screen position, placing it ParticleDistance units
 * in front of this object's camera and parenting it under this object. Instance is the first
 * ParticleCam to run Awake.
 */
using System;
using UnityEngine;

public class ParticleCam : MonoBehaviour
{
    private static ParticleCam _stInstance;

    public GameObject[] ParticlePrefabs;

    public float ParticleDistance = 5f;

    public static ParticleCam Instance
    {
        get
        {
            return _stInstance;
        }
    }

    void Awake()
    {
        // A second instance only logs the error and returns, so Instance keeps pointing at the
        // first one.
        if (Instance != null)
        {
            PRINOTRADebug.LogError("Duplicate Particle instances not allowed !");
            return;
        }

        _stInstance = this;
    }

    public void CreateParticleSystem(Vector2 pos)
    {
        //get world pos

        Vector3 screenVec = new Vector3(pos.x, pos.y, ParticleDistance);
        Vector3 worldVec = camera.ScreenToWorldPoint(screenVec);

        // The int overload of Random.Range excludes its upper bound, so indices run from 0 to
        // Length-1.
        int ind = UnityEngine.Random.Range(0, ParticlePrefabs.Length);

        GameObject go = (GameObject)GameObject.Instantiate(ParticlePrefabs[ind], worldVec, Quaternion.identity);
        go.transform.parent = transform;
    }
}
