/*
 * Projectile that spins 10 degrees about its local y axis each physics step while flying toward
 * its target.
 */
using UnityEngine;

public class Shuriken : Projectile {

    protected override void FixedUpdate()
    {
        if (posSet)
        {
            transform.position = Vector3.MoveTowards(transform.position, endPosition, speed);
            transform.localEulerAngles += Vector3.up * 10f;
        }
    }
}
