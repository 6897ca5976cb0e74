/*
 * Spawns bricks at this object's position at random intervals. FixedUpdate ticks SpawnDelay; when
 * it runs out, a random prefab is created under Holder, given a random rotation, kicked with
 * SpawnVec and sent OnSpawn. The delay then resets to Tempo plus or minus Variance. SpawnDelay
 * starts at duration 0, so the first brick appears on the first physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrickSpawner : MonoBehaviour
{
    public GameObject Holder = null;

    public List<GameObject> Prefabs = new List<GameObject>();
    public float Tempo = 2;
    public float Variance = 0.35f;
    public Timer SpawnDelay = new Timer();

    // spawn desired prefab every fixed time.

    public Vector2 SpawnSpeedRange = new Vector2(0, 20);
    public Vector3 SpawnDir = new Vector3(-1, -1, 0);
    public float SpawnAngleRange = 45;

    public Vector3 SpawnVec
    {
        get
        {
            // SpawnDir is rotated about z by up to ±SpawnAngleRange degrees and scaled by a random
            // speed. With no rotation and speed 10, the default (-1,-1) gives about
            // (-7.07,-7.07,0).
            float angle = Random.Range(-SpawnAngleRange, SpawnAngleRange);
            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            Vector3 rotated = q * SpawnDir.normalized;
            float speed = Random.Range(SpawnSpeedRange.x, SpawnSpeedRange.y);
            Vector3 spawnVec = rotated * speed;
            return spawnVec;
        }
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        SpawnDelay.Tick(Time.fixedDeltaTime);
        if (SpawnDelay.Done)
        {
            SpawnBrick();
            ResetTimer();
        }
    }

    private void SpawnBrick()
    {
        // Prefabs must not be empty. The integer Random.Range never returns Count.
        int index = Random.Range(0, Prefabs.Count);
        GameObject prefab = Prefabs[index];
        GameObject instance = GameObject.Instantiate(prefab, Holder.transform);
        instance.transform.position = transform.position;
        Brick b = instance.GetComponent<Brick>();
        if (b != null)
        {
            b.Rigid.rotation = Random.value * 360;
            b.Kick(SpawnVec);
            b.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void ResetTimer()
    {
        // With the defaults the next delay falls between 1.65 and 2.35 seconds.
        SpawnDelay.Reset(Random.Range(Tempo - Variance, Tempo + Variance));
    }
}
