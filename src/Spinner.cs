/*
 * Shows a random sprite that spins at 500 degrees per second. Destr disables its collider, shrinks
 * it to zero over 0.2 seconds and destroys it one second later.
 */
using UnityEngine;
using Holoville.HOTween;

public class Spinner : MonoBehaviour {

    public Sprite[] sprites;

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
    }
    void Update()
    {
        transform.Rotate(Vector3.forward * 500f * Time.deltaTime);
    }

    public void Destr()
    {
        GetComponent<CircleCollider2D>().enabled = false;
        HOTween.To(transform, 0.2f, "localScale", Vector3.zero);
        Destroy(gameObject, 1f);
    }
}
