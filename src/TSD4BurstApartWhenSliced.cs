/*
 * Pushes each slice result that has a Rigidbody away from the average of all the results' collider
 * bounds centers.
 */
using UnityEngine;

/// <summary>
/// Pushes the slice results apart from their common center
/// </summary>
public class TSD4BurstApartWhenSliced : AbstractSliceHandler
{
    
    public float burstForce = 100f;

    public override void handleSlice(GameObject[] results)
    {
        Vector3[] points = new Vector3[results.Length];

        for (int i = 0; i < results.Length; i++) {
            points[i] = results[i].GetComponent <Collider>().bounds.center;
        }

        Vector3 averageCenter = Vector3.zero;

        for (int i = 0; i < points.Length; i++) {
            averageCenter += points[i];
        }

        averageCenter /= points.Length;

        for (int i = 0; i < results.Length; i++) {
            GameObject slice = results[i];
            Rigidbody rb = slice.GetComponent<Rigidbody>();
            if (rb != null) {
                // Normalizing makes every push equal to burstForce, whatever the distance. For
                // example, centers at x=0 and x=2 average to x=1, so the slices get -burstForce
                // and +burstForce along x.
                Vector3 outwardVector = points[i] - averageCenter;
                outwardVector.Normalize();
                outwardVector *= burstForce;
                rb.AddForce(outwardVector);
            }
        }
    }

}
