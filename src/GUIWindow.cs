using UnityEngine;

/// <summary>
/// Base of every window: a window is shown and hidden by activating its object.
/// </summary>
public class GUIWindow : MonoBehaviour {

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
