/*
 * Start saves the RectTransform's anchors and anchored position so that ResetPosition can restore
 * that layout later.
 */
using UnityEngine;

public class Bar : MonoBehaviour {
    
    public Vector2 anMin, anMax, pos;

	// Use this for initialization
	void Start () {
        RectTransform rt = GetComponent<RectTransform>();
        anMax = rt.anchorMax;
        anMin = rt.anchorMin;
        pos = rt.anchoredPosition;
	}

    /// <summary>
    /// Call this only after Start has run. Start overwrites any values for these fields that were
    /// set in the Inspector.
    /// </summary>
    public void ResetPosition()
    {
        RectTransform rt = GetComponent<RectTransform>();

        rt.anchorMax = anMax;
        rt.anchorMin = anMin;
        rt.anchoredPosition = pos;
    }
}
