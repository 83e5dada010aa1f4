/*
 * Base for thrown weapons: Shot stores a target, and FixedUpdate moves toward it by speed each
 * physics step. On a trigger hit, it pushes the bear's Rigidbody at the target point and asks
 * WeaponPage for the next projectile and a voice line. It then sticks under projectilePlace with a
 * random local rotation and makes the bear look angry briefly. Finally it removes its own script
 * and BoxCollider.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

    public float speed = 0.7f;
    public float force = 1000f;

    public Vector3 minAngles;
    public Vector3 maxAngles;

    protected Vector3 endPosition;

    protected bool posSet;
    protected GameObject futureParent;
    public AudioClip pushClip;

    protected virtual void FixedUpdate () {
        if (posSet)
        {
            transform.position = Vector3.MoveTowards(transform.position, endPosition, speed);
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        FindObjectOfType<WeaponPage>().bearCollider.GetComponent<Rigidbody>().AddForceAtPosition((Vector3.forward) * force, endPosition);
        FindObjectOfType<WeaponPage>().CreateNewProjectileDelay();
        FindObjectOfType<WeaponPage>().SaySomeShit();
        posSet = false;

        // Parenting under projectilePlace lets ActionSelector discard all stuck projectiles at
        // once by replacing that object.
        transform.parent = FindObjectOfType<ActionSelector>().projectilePlace.transform;
        EmotionController.Instance.SetMouth(MouthType.Angry, 0.4f);
        EmotionController.Instance.SetEyes(EyesType.Lock, 0.4f);
        // Destroy takes effect at the end of the frame, so the lines after it still run.
        Destroy(GetComponent<Projectile>());
        Destroy(GetComponent<BoxCollider>());
        SoundManager.Instance.PlayClip(pushClip, 1.0f, 1.0f);

        transform.localEulerAngles = new Vector3(Random.Range(minAngles.x, maxAngles.x), Random.Range(minAngles.y, maxAngles.y), Random.Range(minAngles.z, maxAngles.z));
    }

    public virtual void Shot(Vector3 endPos, GameObject par)
    {
        posSet = true;
        endPosition = endPos;
        futureParent = par;
    }
}
