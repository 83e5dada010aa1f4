using UnityEngine;

public class NewGameHelper : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // A missing key reads as 0, so only a launch before the flag is saved gets past here.
        if (PlayerPrefs.GetInt("NewGame") != 1)
        {
            // The flag is saved before the delayed open, so quitting within 3 s skips the window
            // for good.
            Invoke("OpenNewGameWindow", 3f);
            PlayerPrefs.SetInt("NewGame", 1);
        }
	}

    private void OpenNewGameWindow()
    {
        Windows.GetWindow<WindowAnotherGame>().Open();
    }
    // Update is called once per frame
    void Update () {
	
	}
}
