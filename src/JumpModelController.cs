/*
 * Collision relay for the bear in the jump game. Landing on an object tagged "floor" plays Idle
 * and clears the swiper's jumped flag, and entering a "flyItem" trigger activates that item.
 */
using UnityEngine;

public class JumpModelController : MonoBehaviour {

    public MegaPointCacheAnimator animat;

    public JumpSwiper swiper;

    void OnCollisionEnter(Collision collision)
    {
        if(collision.transform.tag == "floor")
        {
            animat.PlayClip("Idle");
            swiper.jumped = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "flyItem")
        {
            other.gameObject.GetComponent<FlyItem>().Activate();
        }
    }

}
