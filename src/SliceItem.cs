/*
 * Object in the slicing game that self-destructs after lifespan seconds and speaks a random line
 * after 0.3 s. With needTooSlice set, slicing scores points and coins, and falling below y = -6
 * ends the game. Otherwise, slicing it ends the game. Sounds play from temporary objects so they
 * outlive the item.
 */
using UnityEngine;

public class SliceItem : MonoBehaviour {

    public string itemName;

    public AudioClip sliceSound;
    public AudioClip[] saySounds;
    public AudioClip[] dieSounds;

    public int minForce;
    public int maxForce;

    public int scorePlus;
    public int coinsPlus; 

    public float lifespan = 10f;

    public bool needTooSlice;
	
    void Start () {
        Destroy(gameObject, lifespan);
        Invoke("SaySomething", 0.3f);
	}

    void SaySomething()
    {
        // saySounds and dieSounds must be non-empty, since Random.Range(0, 0) returns 0 and
        // indexing an empty array fails.
        PlaySound(saySounds[Random.Range(0, saySounds.Length)]);
    }

    void FixedUpdate()
    {
        if(needTooSlice)
        {
            if(transform.position.y < -6f)
            {
                FindObjectOfType<GameController>().GameOver(gameObject, false);
                // Removing only this script stops the check from repeating every physics step; the
                // object stays until its lifespan ends.
                Destroy(this);
            }
        }
    }

    public void Slice()
    {
        PlaySound(dieSounds[Random.Range(0, dieSounds.Length)]);

        GetComponent<Rigidbody>().drag = 3f;
        PlaySound(sliceSound);
        if (needTooSlice == false)
        {
            FindObjectOfType<GameController>().GameOver(gameObject, true);
            Destroy(this);
        } else
        {
            FindObjectOfType<GameController>().AddScore(scorePlus, coinsPlus, gameObject);
        }

        // The script is removed after any slice, so Slice cannot score the same item twice.
        Destroy(this);
    }

    private void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            GameObject soundObj = new GameObject();
            soundObj.transform.position = transform.position;
            AudioSource source = soundObj.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(soundObj, clip.length);
        }
    }
}
