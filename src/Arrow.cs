/*
 * Moves an arrow straight toward its target each physics step once Shot has set one.
 */
using UnityEngine;

public class Arrow : Projectile {

    protected override void FixedUpdate() {
        if (posSet) {
            transform.position = Vector3.MoveTowards(transform.position, endPosition, speed);
        }
    }
}
