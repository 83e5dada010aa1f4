/*
 * Shows one text on two text meshes and shrinks 5% per frame, destroying itself below 0.1 scale.
 */
using UnityEngine;

public class PlusObject : MonoBehaviour {

    public TextMesh txt1,txt2;

    public void SetText(string text)
    {
        txt1.text = text;
        txt2.text = text;
    }

    void Update () {
        transform.localScale*=0.95f;
        if (transform.localScale.y < 0.1f)
            Destroy(gameObject);
    }
}
