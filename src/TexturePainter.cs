using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Texture painter.
/// </summary>
public class TexturePainter : MonoBehaviour
{
    [Header("References")]
    public GameObject brushCursor;
    [Header("References")]
    public GameObject brushContainer;
    public Camera sceneCamera;
    public Camera canvasCam;
    public SpriteRenderer brushCursorRenderer;
    public RenderTexture canvasTexture;
    public Material baseMaterial;
    public SkinnedMeshRenderer bearMesh;
    public MeshRenderer canvasMesh;
    public Texture2D clearTexture;
    public Sprite brushPlaceholder;
    public Color brushColor;
    Vector3 uvWorldPosition;
    Painter_BrushMode mode = Painter_BrushMode.PAINT;
    /// <summary>
    /// In the editor the PNG goes under the project's data folder; on a device it goes under
    /// persistent data, which is writable.
    /// </summary>
    string texturePath { get { return Path.Combine(Application.isEditor ? Application.dataPath : Application.persistentDataPath, "CanvasTexture.png"); } }
    /// <summary>
    /// Set when a save starts and cleared by ShowCursor 0.1 s later; while set, stamps and cursor
    /// moves are ignored.
    /// </summary>
    bool saving = false;

    float brushSize = 1f;
    private float startSize;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Start() {
        startSize = brushCursor.transform.localScale.x;

        // Get SpriteRenderer Component
        brushCursorRenderer = brushCursor.GetComponent<SpriteRenderer>();

        //Load Texture
        LoadSavedTexture();
    }

    /// <summary>
    /// Steps the multiplier by 0.5 and wraps when it reaches 4: 1, 1.5, 2, 2.5, 3, 3.5, back to 1.
    /// The exact float comparison holds because these steps are exactly representable.
    /// </summary>
    public void _ChangeSize_() {
        brushSize += 0.5f;
        brushSize = brushSize == 4f ? 1f : brushSize;
        brushCursor.transform.localScale = Vector3.one * startSize * brushSize;
    }

    public void _Rotate_() {
        brushCursor.transform.localEulerAngles += Vector3.forward * 20f;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Left Mouse Down: Update Cursor 
        if (Input.GetMouseButton(0))
        {
            UpdateBrushCursor();
        }
    }

    /// <summary>
    /// A null sprite also stops UpdateBrushCursor from moving the cursor until a brush is picked
    /// again.
    /// </summary>
    public void SetBrush(Sprite brushSprite) {
        brushCursorRenderer.sprite = brushSprite;
        brushCursorRenderer.transform.GetChild(0).GetComponent<TextMesh>().text = string.Empty;
        FindObjectOfType<PainterPage>().UpdateButtons();
    }

    public void SetBrushText() {
        brushCursorRenderer.sprite = brushPlaceholder;
        brushCursorRenderer.transform.GetChild(0).gameObject.SetActive(true);
        FindObjectOfType<PainterPage>().UpdateButtons();
    }

    public void _ClearCanvas_() {
        SaveManager.BrushesCount = 0;
        canvasMesh.material.SetTexture("_MainTex", clearTexture);
    }

    public void _Mirror_() {
        brushCursor.transform.eulerAngles += Vector3.up * 180f;
    }

    /// <summary>
    /// Stamps a decal under the brush container at the last UV hit, then bakes and saves. Passing
    /// false keeps the selected brush in SaveManager.
    /// </summary>
    public void _DoAction_(bool remove = true) {
        if (saving) return;
        // Create decal at the cursor position
        GameObject decal = (GameObject)Instantiate(Resources.Load("TexturePainter-Instances/DecalEntity"));
        brushColor.a = brushSize * 2f;
        decal.GetComponent<SpriteRenderer>().sprite = brushCursor.GetComponent<SpriteRenderer>().sprite;
        decal.transform.parent = brushContainer.transform;
        decal.transform.localPosition = uvWorldPosition;
        decal.transform.localScale = decal.transform.localScale * brushSize;
        // The cursor sprite is cleared, so a new brush must be chosen before the next stamp can be
        // positioned.
        SetBrush(null);
        if (remove) {
            SaveManager.RemoveBrush(SaveManager.SelectedBrush);
        }
        SaveManager.SelectedBrush = string.Empty;
        FindObjectOfType<PainterPage>().UpdateButtons();
        SaveTexture();
    }

    /// <summary>
    /// Moves the brush cursor to the point on the mesh under the mouse
    /// </summary>
    private void UpdateBrushCursor() {
        
        // check if the raycast hit the mesh and that it hit the mesh with its UV Map
        if (brushCursorRenderer.sprite != null && HitTestUVPosition(ref uvWorldPosition) && !saving)
        {
            // put the uv in world space
            brushCursor.transform.position = uvWorldPosition + brushContainer.transform.position;
        }
        
    }

    /// <summary>
    /// Casts up to 200 units from the scene camera. Only a MeshCollider with a shared mesh reports
    /// usable texture coordinates.
    /// </summary>
    private bool HitTestUVPosition(ref Vector3 uvWorldPosition) {
        RaycastHit hit;
        Vector3 cursorPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f);

        Ray cursorRay = sceneCamera.ScreenPointToRay(cursorPos);

        if (Physics.Raycast(cursorRay, out hit, 200))
        {
            MeshCollider meshCollider = hit.collider as MeshCollider;

            if (meshCollider == null || meshCollider.sharedMesh == null)
            {
                return false;
            }

            Vector2 pixelUV = new Vector2(hit.textureCoord.x, hit.textureCoord.y);
            // Hits on triangles 1411 to 1449 are rejected and leave uvWorldPosition unchanged.
            if(hit.triangleIndex > 1410 && hit.triangleIndex < 1450)
            {
                return false;
            }

            // UV runs 0..1, and subtracting the canvas camera's orthographic size moves it into
            // the container's local space. With size 0.5, UV (0.5, 0.5) maps to (0, 0).
            uvWorldPosition.x = pixelUV.x - canvasCam.orthographicSize;//To center the UV on X
            uvWorldPosition.y = pixelUV.y - canvasCam.orthographicSize;//To center the UV on Y
            uvWorldPosition.z = 0.0f;
            return true;
        }
        else
        {
            return false;
        }
    }

    void LoadSavedTexture() {
        if (File.Exists(texturePath)) {
            // The 1x1 size is a placeholder, because LoadImage resizes the texture to the PNG's
            // dimensions.
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(File.ReadAllBytes(texturePath));
            canvasMesh.material.SetTexture("_MainTex", tex);
        } else
            Debug.LogWarning("No texture");
    }

    /// <summary>
    /// Saves the texture to PNG File.
    /// </summary>
    void SaveTexture() {
        // Save current Active RenderTexture and set the Active RenderTexture as canvasTexture
        RenderTexture previousActive = RenderTexture.active;
        // ReadPixels copies from the active render target, so canvasTexture has to be active
        // before the read.
        RenderTexture.active = canvasTexture;
        // Create a new Texture2D(canvasTexture Width, canvasTexture Height, TextureFormat.RGB24, No MipMaps)
        Texture2D destTex = new Texture2D(canvasTexture.width, canvasTexture.height, TextureFormat.RGB24, false);
        // Create a Rect the same dimension as canvasTexture
        Rect texR = new Rect(0, 0, canvasTexture.width, canvasTexture.height);
        // Copy the Render Area contents into the Texture
        destTex.ReadPixels(texR, 0, 0);
        // Applies the Pixels loaded into the Texture and uploads the Texture data to the GPU, making the changes visible the graphics card.
        destTex.Apply();
        // Restore the previously Active Render Texture
        RenderTexture.active = previousActive;

        // Set Texture to the PaintCanvas Material
        baseMaterial.mainTexture = destTex;

        // Destroy children of the brush container
        foreach (Transform child in brushContainer.transform)
            GameObject.Destroy(child.gameObject);
        // Start Coroutine to save Texture as PNG
        StartCoroutine(SaveTextureToFile(destTex));
        // ShowCursor clears saving after 0.1 s.
        Invoke("ShowCursor", 0.1f);
        saving = true;
    }

    /// <summary>
    /// Saves the texture to file.
    /// </summary>
    /// <returns>The texture to file.</returns>
    /// <param name="savedTexture">Saved texture.</param>
    IEnumerator SaveTextureToFile(Texture2D savedTexture)
    {
        // Encoding and writing run synchronously before the first yield. Only the reload is
        // deferred by one frame.
        byte[] bytes = savedTexture.EncodeToPNG();
        File.WriteAllBytes( texturePath, bytes);
        yield return null;
        // Swaps the canvas material's texture for the file just written.
        LoadSavedTexture();
    }

    void ShowCursor() {
        saving = false;
    }

    public void SetBrushMode(Painter_BrushMode brushMode) {
        mode = brushMode;
    }

    /// <summary>
    /// Sets an absolute scale. _ChangeSize_ instead scales relative to the cursor's starting size.
    /// </summary>
    public void SetBrushSize(float newBrushSize) {
        brushSize = newBrushSize;
        brushCursor.transform.localScale = Vector3.one * brushSize;
    }
}
