/*
 * Launches items upward on two independent timers: one for the valerka prefab, and one for a
 * random pick from the enemy prefabs. Update advances both timers each frame. When a timer passes
 * its delay, the matching spawn method places the prefab near the spawner, applies an upward force
 * from the prefab's SliceItem range plus random torque, and resets only that timer.
 */
using UnityEngine;

/// <summary>
/// Periodically spawns Items
/// </summary>
public class TSD4Spawner : MonoBehaviour {

    public GameObject[] enemyPrefabs;
    public GameObject valerkaPrefab;

    private float valerkaTimer;
    private float enemyTimer;
    private float currentValerkaTime;
    private float currentEnemyTime;

    public float valerkaMinDelay;
    public float valerkaMaxDelay;
    public float enemyMinDelay;
    public float enemyMaxDelay;

    public float lateralVariance = 1;
    public float torque = 100f;

    void Start() {
        // Each delay is drawn once here and never redrawn after a spawn, so each interval stays
        // fixed for this spawner's lifetime.
        currentValerkaTime = Random.Range(valerkaMinDelay, valerkaMaxDelay);
        currentEnemyTime = Random.Range(enemyMinDelay, enemyMaxDelay);
    }

    void SpawnValerka() {
        // The x offset falls within plus or minus lateralVariance. With a variance of 1 and
        // Random.value of 0.25, the offset is 0.5 - 1 = -0.5.
        Vector3 pos = transform.position + new Vector3(Random.value * 2 * lateralVariance - lateralVariance, 0, 0);
        GameObject thingToSpawn = valerkaPrefab;
        GameObject temp = Instantiate(thingToSpawn, pos, thingToSpawn.transform.rotation);

        Rigidbody rb = temp.GetComponent<Rigidbody>();
        // Integer Random.Range excludes its upper bound, so the force runs from minForce to
        // maxForce - 1.
        int force = Random.Range(temp.GetComponent<SliceItem>().minForce, temp.GetComponent<SliceItem>().maxForce);
        rb.AddForce(Vector3.up * force);
        rb.AddTorque(Random.insideUnitSphere * torque);

        valerkaTimer = 0;

    }

    void SpawnEnemy() {
        // The exclusive upper bound lets every prefab index be chosen without going past the
        // array's end.
        GameObject thingToSpawn = enemyPrefabs[Random.Range(0, enemyPrefabs.Length)];
        Vector3 pos = transform.position + new Vector3(Random.value * 2 * lateralVariance - lateralVariance, 0, 0);
        GameObject temp = Instantiate(thingToSpawn, pos, thingToSpawn.transform.rotation);

        Rigidbody rb = temp.GetComponent<Rigidbody>();
        int force = Random.Range(temp.GetComponent<SliceItem>().minForce, temp.GetComponent<SliceItem>().maxForce);
        rb.AddForce(Vector3.up * force);
        rb.AddTorque(Random.insideUnitSphere * torque);

        enemyTimer = 0;
       
    }
    
    void Update() {
        enemyTimer += Time.deltaTime;
        valerkaTimer += Time.deltaTime;

        if (valerkaTimer > currentValerkaTime) {
            SpawnValerka();
        }

        if (enemyTimer > currentEnemyTime) {
            SpawnEnemy();
        }   
    
    }
}
