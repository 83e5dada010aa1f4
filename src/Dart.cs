/*
 * Projectile that takes a random texture from textures on Start, then flies straight to its target
 * each physics step.
 */
using UnityEngine;

public class Dart : Projectile {

    public Texture[] textures;
    public MeshRenderer rend;

    void Start()
    {
        rend.material.mainTexture = textures[Random.Range(0, textures.Length)];
    }

    protected override void FixedUpdate()
    {
        if (posSet)
        {
            transform.position = Vector3.MoveTowards(transform.position, endPosition, speed);
        }
    }
}
