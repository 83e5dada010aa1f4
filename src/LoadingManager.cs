using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loading screen, kept across scenes: loads the textures at start, then opens "Main"; shows a
/// text while another scene loads.
/// </summary>
public class LoadingManager : MonoBehaviour {

    public static LoadingManager Instance;

    public Text process;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void Start()
    {
        if (Instance != this)
        {
            return;
        }

        StartCoroutine(LoadTexturesAndMain());
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    IEnumerator LoadTexturesAndMain()
    {
        yield return StartCoroutine(TextureManager.Instance.LoadTextures());

        LoadScene("Main", "Загрузка сцены...");
    }

    /// <summary>
    /// The text shows until the scene has loaded (the engine loads it at the next frame).
    /// </summary>
    public void LoadScene(string scene, string text)
    {
        process.text = text;
        SceneManager.LoadScene(scene);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        process.text = string.Empty;
    }
}
