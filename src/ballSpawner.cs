using System.Collections.Generic;
using UnityEngine;

public class ballSpawner : MonoBehaviour
{
    public List<GameObject> Prefabs = new List<GameObject>();
    [SerializeField]
    private float spawnTimer = 20.0f;
    public Timer SpawnDelay = new Timer();
    [SerializeField] private GameObject ballGroup;
    public float spawnSpeed = 100;
    public Vector3 SpawnDir = new Vector3(-1, -1, 0);
    public float SpawnAngleRange = 45;
    [SerializeField]
    private uint maxBalls = 1;

    [SerializeField]
    private ScoreScript score;

    [SerializeField]
    private BroadcastEnd broadcaster;

    public Vector3 SpawnVec
    {
        // Each read rolls a new random angle, so two reads give different vectors.
        get
        {
            // Rotate the spawn dir a random amount within angle
            float angle = Random.Range(-SpawnAngleRange, SpawnAngleRange);
            Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            // We multiple direction by speed to get a velocity.
            Vector3 direction = rotation * SpawnDir.normalized;
            Vector3 velocity = direction * spawnSpeed;

            return velocity;
        }
    }
    
    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        SpawnDelay.Tick(Time.fixedDeltaTime);
        // Refills right away whenever fewer balls exist than allowed, at most one per physics
        // step, and every spawn restarts the delay.
        if (ballGroup.transform.childCount < maxBalls)
        {
            SpawnBall();
            ResetTimer();
        }
        // The cap keeps rising every step while the timer stays done, until a spawn resets it.
        if (SpawnDelay.Done)
        {
            maxBalls++;
        }
    }
    void SpawnBall()
    {
        // Prefabs must not be empty, or indexing throws.
        int index = Random.Range(0, Prefabs.Count);
        GameObject spawningBall = Prefabs[index];

        GameObject newBall = Instantiate(spawningBall, ballGroup.transform);
        newBall.transform.position = transform.position;
        

        Ball ball = newBall.GetComponent<Ball>();

        bool isHeavy;
        
        //Sets the ball as heavy if a 7 or above is rolled. Elsewise it is a normal ball.
        int roll = Random.Range(0, 10);
        if (roll < 7)
            isHeavy = false;
        else
            isHeavy = true;

        // Prefabs without a Ball component spawn but are never kicked.
        if (ball != null)
        {
            ball.Kick(SpawnVec, spawnSpeed, broadcaster, isHeavy, score);
        }
    }
    void ResetTimer()
    {
        SpawnDelay.Reset(spawnTimer);
    }
    

}
