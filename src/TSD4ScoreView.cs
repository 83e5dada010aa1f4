using UnityEngine;

/// <summary>
/// Dynamic score display to show increasing points.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TSD4ScoreView : MonoBehaviour  {

    // Serve as reference to text field
    TextMesh textMesh;

    // An int to track the last known score value
    int lastObservedScore = -1;

    // Exposes a public editor variable for global text display format
    public string format = "Score: {0}";

    // Use this for initialization
    void Start () {
        textMesh = GetComponent<TextMesh>();
    }

    // Update is called once per frame
    // Checks the score model, compares, and updates text with parameterized format
    void Update() {
        int score = TSD4ScoreModel.instance.slices;
        // lastObservedScore starts at -1, so the first frame writes the text even when the score
        // is 0.
        if (score != lastObservedScore) {
            // Rebuilt only when the score changes, so no string is allocated on frames where the
            // score stays the same.
            textMesh.text = string.Format(format, score);
            lastObservedScore = score;
        }
    }

}
