/*
 * Spawns flying items for the jump game at random intervals between minDelay and maxDelay while
 * the game runs. Each item is drawn from a shuffled pool string in which item i appears frequency
 * times. A second pool, weighted by singleFreq, horQueueFreq and verQueueFreq, picks a single
 * spawn, a horizontal run of six or a vertical column of four. Only one run may be active at a
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class ItemSpawner : MonoBehaviour {

    public FlyItemStruct[] items;

    public float minDelay = 0.1f;
    public float maxDelay = 0.5f;

    [Range(0, 20)]
    public int singleFreq;
    [Range(0, 20)]
    public int horQueueFreq;
    [Range(0, 20)]
    public int verQueueFreq;

    float timer;
    float nextTime;
    string itemsFreqs;

    string queueFreqs;
    bool queueSpawning = false;

    FlyItemStruct RandomItem
    {
        get
        {
            // Each char is one index counted from '0'; an empty string (all frequencies zero) makes
            // indexing fail.
            int n = itemsFreqs[Random.Range(0, itemsFreqs.Length)] - '0';
            return items[n];
        }
    }

	// Use this for initialization
	void Start () {
        nextTime = Random.Range(minDelay, maxDelay);

        itemsFreqs = string.Empty;
        for (int i = 0; i < items.Length; i++)
        {
            for (int j = 0; j < items[i].frequency; j++)
            {
                itemsFreqs += (char)('0' + i);
            }
        }
        itemsFreqs = new string(itemsFreqs.OrderBy(x => Guid.NewGuid()).ToArray());

        

        queueFreqs = string.Empty;
        for (int i = 0; i < singleFreq; i++)
        {
            queueFreqs += "0";
        }
        for (int i = 0; i < horQueueFreq; i++)
        {
            queueFreqs += "1";
        }
        for (int i = 0; i < verQueueFreq; i++)
        {
            queueFreqs += "2";
        }
        queueFreqs = new string(queueFreqs.OrderBy(x => Guid.NewGuid()).ToArray());
    }

    /// <summary>
    /// 666 means "pick at random". x becomes -3 or +3 from the sign of a sine of a random integer.
    /// y becomes a random integer from -1 to 2, because the int Range excludes its upper bound.
    /// </summary>
    void SpawnItem(GameObject obj = null, float yPos = 666, float xPos = 666)
    {
        float posx = xPos == 666f ? Mathf.Sign(Mathf.Sin(Random.Range(0, 1000))) * 3f : xPos;
        float posy = yPos == 666f ? Random.Range(-1, 3) : yPos;
        GameObject spawnObj = obj == null ? RandomItem.prefab : obj;
        Instantiate(spawnObj, new Vector3(posx, posy, 0.75f), spawnObj.transform.rotation);
    }

    IEnumerator SpawnQueueVertical(GameObject queueObj, int count, float delay, float xPos = 666)
    {
        // queueSpawning keeps Update from starting another run until this coroutine finishes.
        queueSpawning = true;
        // i runs from -1 to count-2 and doubles as the y coordinate, so a count of 4 stacks items
        // at y = -1, 0, 1 and 2.
        for (int i = -1; i < count - 1; i++)
        {
            SpawnItem(queueObj, i, xPos);

            yield return new WaitForSeconds(delay);
        }
        queueSpawning = false;
    }

    IEnumerator SpawnQueueHorizontal(GameObject queueObj, int count, float delay, float yPos = 666f, float xPos = 666f)
    {
        queueSpawning = true;
        for (int i = 0; i < count; i++)
        {
            SpawnItem(queueObj, yPos, xPos);

            yield return new WaitForSeconds(delay);
        }
        queueSpawning = false;
    }

    void Update () {
        if (GameJumpController.Instance.isGameOver == false)
        {
            timer += Time.deltaTime;
            if (timer > nextTime)
            {
                nextTime = Random.Range(minDelay, maxDelay);
                timer = 0f;

                FlyItemStruct currItem = RandomItem;
                // One character of the pattern pool becomes 0, 1 or 2; if all three frequencies
                // are zero the pool is empty and this indexing fails.
                int rndType = Int32.Parse(string.Empty + queueFreqs[Random.Range(0, queueFreqs.Length)]);
                if (rndType == 1 && queueSpawning == false && currItem.horQueue)
                {
                    // The row y is an integer from -1 to 3. The sign of Range(-10, 100) is +1 for
                    // 100 of its 110 values, so most runs start at x = 3.
                    StartCoroutine(SpawnQueueHorizontal(currItem.prefab, 6, 0.4f, Random.Range(-1, 4), Mathf.Sign(Random.Range(-10, 100)) * 3f));
                }
                else if(rndType == 2 && queueSpawning == false && currItem.verQueue)
                {
                    StartCoroutine(SpawnQueueVertical(currItem.prefab, 4, 0.2f, -3f));
                } else
                {
                    SpawnItem(currItem.prefab, 666f, 666f);
                }
            }
        }
    }
}

/// <summary>
/// Per-item settings: frequency weights the item in the pool, and horQueue and verQueue let it
/// appear in runs.
/// </summary>
[System.Serializable]
public class FlyItemStruct
{
    public GameObject prefab;
    public int frequency;
    public int coins;
    public bool eatable;
    public bool horQueue;
    public bool verQueue;
}
