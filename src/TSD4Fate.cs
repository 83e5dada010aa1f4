using UnityEngine;

/// <summary>
/// Destroys self after a delay
/// </summary> 
public class TSD4Fate : MonoBehaviour {

    public float lifespan = 3;

    // Use this for initialization
    void Start() {
        // Scheduled once at Start; the object goes lifespan seconds later, 3 by default.
        Destroy(gameObject, lifespan);
    }

}
