/*
 * Keeps a smoothed frame time while showFps is on and draws it in the top-left corner as
 * milliseconds and frames per second. CheckFPS switches to graphics Tier2 when the smoothed rate
 * drops below 30.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
    public  bool showFps;
    private float deltaTime = 0.0f;   

    void Start () {
	
	}
    void CheckFPS() {
        float fps = 1.0f / deltaTime;
        Debug.LogWarning(fps);
        Debug.LogWarning(Graphics.activeTier.ToString()) ;
        if (fps < 30)
        {
            Debug.LogWarning("Switch to tier 2");            
            Graphics.activeTier= UnityEngine.Rendering.GraphicsTier.Tier2;
            Debug.LogWarning("Now" + Graphics.activeTier.ToString());
        }       
    }


    // Update is called once per frame
    void Update () {
        if (showFps) { 
            // Each frame moves the average a tenth of the way toward the newest frame time. For
            // example, an average of 0.016 with a 0.026 s frame becomes 0.017.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;            
        }
    }

    void OnGUI() {
        if (!showFps)
            return;
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 80;
        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        // The fps figure is rounded down to a multiple of three, so 59.7 is shown as 57.
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, (int)fps/3*3);
        GUI.Label(rect, text, style);
    }
}
