/*
 * Moves horizontally across the jump game toward the side opposite its spawn, spinning as it goes.
 * It is destroyed once |x| exceeds 3, or after shrinking away at game over. Activate plays a
 * random eat sound and hands the item to the jump controller.
 */
using UnityEngine;

public class FlyItem : MonoBehaviour {

    public float speed;
    public Vector3 rotationSpeed;
    public AudioClip[] eatSounds; 

    int moveDirection = 1;

	void Start () {
        // Spawning at x = 3 gives direction -1 (leftward) and x = -3 gives +1, and the y rotation
        // is mirrored by the same sign. At x = 0 Mathf.Sign returns 1, so the item moves left.
        moveDirection = -(int)Mathf.Sign(transform.position.x);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y * moveDirection, transform.eulerAngles.z);
    }

    public void Activate()
    {
        if(eatSounds.Length > 0)
        {
            SoundManager.Instance.PlayClip(eatSounds[Random.Range(0, eatSounds.Length)], 1, 1);
        }

        GameJumpController.Instance.Activate(gameObject);
    }

	
	void Update () {
        if(GameJumpController.Instance.isGameOver)
        {
            // Scaling by 0.9 per frame takes a scale of 1 below 0.1 after 22 frames.
            transform.localScale *= 0.9f;
            if(transform.localScale.x < 0.1f)
            {
                Destroy(gameObject);
            }
        }

        if(Mathf.Abs(transform.position.x) > 3f)
        {
            Destroy(gameObject);
        }

        transform.eulerAngles += rotationSpeed;
        transform.position += Vector3.right * moveDirection * speed * Time.deltaTime;



	}
}
