/*
 * Shares a screenshot of the game through the Android share sheet. IShare blocks input behind an
 * overlay, plays a shutter sound, spawns a flash and waits one second. ShareScreen then captures
 * the screen, writes it as a PNG under persistent storage and passes the file to an Android send
 * intent. Its callback restores the top buttons and lifts the input blocker. isProcess stops a
 * second capture from starting while one is running.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class NativeShare : MonoBehaviour
{
    private bool isProcess = false;

    public GameObject flashlight;
    public GameObject upButtons;
    public GameObject raycastBlocker;

    public AudioClip cameraShot;

    bool upButtonsWasActivated;

    public void StartShare()
    {
        StartCoroutine(IShare());
    }

    public IEnumerator IShare()
    {
        // Recorded first, so the callback reactivates the buttons only when they were active
        // before sharing began.
        upButtonsWasActivated = upButtons.activeSelf;

        raycastBlocker.SetActive(true);
        SoundManager.Instance.PlayClip(cameraShot, 1f, 1f);
        Instantiate(flashlight);
        yield return new WaitForSeconds(1f);
        string platformName = string.Empty;
        string shareText = string.Format(@"#МедведьВалерка3D |{0} Играю в ""Медведь Валерка 3D!"". Вот такой у меня Валерка :)", platformName);
        FindObjectOfType<NativeShare>().ShareScreenshotWithText(shareText, () =>
        {
            if (upButtonsWasActivated) upButtons.SetActive(true);
            raycastBlocker.SetActive(false);
        });
    }

    public IEnumerator ShareScreen(string text, System.Action callback = null)
    {
        isProcess = true;

        // Waits until the frame has finished rendering, so ReadPixels copies the completed image
        // rather than a partly drawn one.
        yield return new WaitForEndOfFrame();

        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        byte[] dataToSave = screenTexture.EncodeToPNG();
        Destroy(screenTexture);

        // The file name is the local time to the second, so two shares within the same second
        // write to the same file.
        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(destination, dataToSave);

        Share(text, destination, string.Empty, string.Empty);

        isProcess = false;
        Debug.LogWarning("CALL BACK 1");
        if (callback != null) callback();
        yield return new WaitForEndOfFrame();
        Debug.LogWarning("CALL BACK 2");
        if (callback != null) callback();
        Debug.LogWarning("CALL BACK 3");
    }

    public void ShareScreenshotWithText(string text, System.Action callback = null)
    {
        // A call made while a share is running is dropped, and its callback is not run.
        if (!isProcess)
            StartCoroutine(ShareScreen(text, callback));
    }

    public void Share(string shareText, string imagePath, string url, string subject = "")
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", chooser);
    }
}
