/*
 * Spawns seeds. The first appears 0.6 units in front of the main camera five seconds after Start.
 * After the first 15-second countdown, seeds keep appearing at random points, with each next gap
 * drawn from minTime to minTime + TimeVariation (5 to 15 seconds by default).
 */
using UnityEngine;

public class SeedSpawner : MonoBehaviour
{
    [SerializeField]
    private Seed seedPrefab_;

    [SerializeField]
    private float spawnRadius_ = 5.0f;

    [SerializeField]
    private float spawnHeight_ = 1.0f;

    [SerializeField]
    private float minTime = 5f;

    [SerializeField]
    private float TimeVariation = 10f;

    [SerializeField]
    private float timeCounter= 15;

    private void Start()
    {
        Invoke("SpawnFirstSeed", 5);
    }

    void Update()
    {
        timeCounter -= Time.deltaTime;
        if(timeCounter < 0)
        {
            SpawnSeed(RandomPosInCylinder());
            timeCounter = Random.Range(minTime, minTime + TimeVariation);
        }
    }

    void SpawnFirstSeed()
    {
        SpawnSeed(Camera.main.transform.position + Camera.main.transform.forward * 0.6f);
    }

    private Vector3 RandomPosInCylinder()
    {
        Vector2 offsetXZ = Random.insideUnitCircle * spawnRadius_;
        // The point lies within spawnRadius_ of the world origin in x and z, and within half of
        // spawnHeight_ of the spawner's height. A height of 1 with the spawner at y 2 gives y
        // between 1.5 and 2.5.
        Vector3 pos = new Vector3(offsetXZ.x, Random.Range(transform.position.y - spawnHeight_ / 2, transform.position.y + spawnHeight_ / 2), offsetXZ.y);
        return pos;
    }

    private void SpawnSeed(Vector3 pos)
    {
        Seed seed = Instantiate(seedPrefab_);
        seed.transform.position = pos;
    }
}
