/*
 * Loads the background textures named in texturesToDownload and keeps them in a list for lookup by
 * name. LoadTextures is a coroutine that, for each name, reads a cached file from disk or else
 * downloads it from Backgrounds under WWWHelper.GameURL, saves it as PNG and reads it back. Every
 * stored texture therefore comes from a disk file, and GetTexture only finds anything once
 * LoadTextures has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class TextureManager : MonoBehaviour {

    string backsUrlFolder = WWWHelper.GameURL + "Backgrounds/";
    public string[] texturesToDownload;

    public string process;

    public List<Texture2D> textures;

    public static TextureManager Instance;

    void Awake()
    {
        // Keeps the first instance as the shared Instance; any later copy destroys its whole
        // GameObject.
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
    }

    public Texture2D GetTexture(string textureName)
    {
        // Returns null when no loaded texture has that name, including before LoadTextures has
        // finished.
        return textures.FirstOrDefault(texture => texture.name == textureName);
    }

    public IEnumerator LoadTextures()
    {
        textures = new List<Texture2D>();
        // One 1024x1024 buffer is reused for every download; LoadImageIntoTexture resizes it to
        // the image, and the list receives a fresh texture read from the saved file.
        var tex = new Texture2D(1024, 1024, TextureFormat.RGBA32, false);

        foreach (var textureName in texturesToDownload)
        {
            LoadingManager.Instance.process.text = "Загрузка текстуры: " + textureName;

            if (File.Exists(GetPath(textureName)))
            {
                textures.Add(LoadSavedTexture(textureName));
                // The name is set so GetTexture can match it; the same string is also the file
                // name and the URL tail.
                textures[textures.Count - 1].name = textureName;
            }
            else
            {
                WWW www = new WWW(backsUrlFolder + textureName);

                while (!www.isDone)
                {
                    LoadingManager.Instance.process.text = "Загрузка текстуры: " + textureName + " (" + (int)(www.progress * 100) + "%)";
                    yield return null;
                }

                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    // A failed download only sets process and skips that name, so the list can
                    // hold fewer textures than were requested.
                    process = "Ошибка загрузки текстуры" + textureName;
                }
                else
                {
                    www.LoadImageIntoTexture(tex);

                    LoadingManager.Instance.process.text = "Сохранение текстуры: " + textureName;
                    yield return StartCoroutine(SaveTextureToFile(tex, textureName, true)); 

                    yield return null;

                    textures.Add(LoadSavedTexture(textureName));
                    textures[textures.Count - 1].name = textureName;
                }

                www.Dispose();
            }
        }
    }

    Texture2D LoadSavedTexture(string textureName)
    {
        string filePath = GetPath(textureName);

        // The 1x1 size is a placeholder; LoadImage replaces it with the image file's own
        // dimensions.
        Texture2D tex = new Texture2D(1, 1);

        tex.LoadImage(File.ReadAllBytes(filePath));

        return tex;
    }

    IEnumerator SaveTextureToFile(Texture2D savedTexture, string fileName, bool isSprite)
    {
        var bytes = savedTexture.EncodeToPNG();

        File.WriteAllBytes(GetPath(fileName), bytes);

        Debug.LogWarning("Saved in " + GetPath(fileName));

        yield return null;
    }

    string GetPath(string fileName)
    {
        // In the editor, files go under the project's Assets folder; in builds they go under
        // persistentDataPath.
        return Application.isEditor ? Path.Combine(Application.dataPath, fileName) : Path.Combine(Application.persistentDataPath, fileName);
    }
}
