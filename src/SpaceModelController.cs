/*
 * Activates the SpaceItem of any trigger tagged "spaceItem" that the bear enters.
 */
using UnityEngine;

public class SpaceModelController : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "spaceItem")
        {
            other.gameObject.GetComponent<SpaceItem>().Activate();
        }
    }

}
