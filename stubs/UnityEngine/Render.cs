// Stand-in of the engine's rendering and sound objects: the engine, its renderer and the device can't be had here.
// Textures hold real pixels (PNG through StbImageSharp / StbImageWriteSharp), but nothing is drawn: the screen and
// render textures read back blank. A sound that plays is printed.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }
        /// <summary>
        /// Copies only as many colors as both arrays hold, while the engine throws when the array
        /// is smaller than the texture.
        /// </summary>
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        /// <summary>
        /// Empty, since pixels set here are read straight back, whereas in the engine Apply uploads
        /// the changes to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads from the active render texture or the screen: nothing is rendered, so the block reads blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = Color.clear;
        }

        /// <summary>Rows are kept bottom-up, as the engine does; PNG rows run top-down.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }

        /// <summary>
        /// pixelsPerUnit is ignored and pivot is kept as passed, in normalized units, whereas the
        /// engine's pivot property reports pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
        }
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Texture> textures = new System.Collections.Generic.Dictionary<string, Texture>();
        public Color color = Color.white;


        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) { textures.TryGetValue(propertyName, out Texture t); return t; }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Every mesh reports this fixed unit box at the origin, while the engine's bounds follow
        /// the mesh's vertices.
        /// </summary>
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material() };
        /// <summary>
        /// These return the shared materials themselves, whereas the engine's material and
        /// materials properties give each renderer its own copies.
        /// </summary>
        public Material material { get { return sharedMaterials[0]; } set { sharedMaterials[0] = value; } }
        public Material sharedMaterial { get { return sharedMaterials[0]; } set { sharedMaterials[0] = value; } }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Font : Object
    {
        public Material material = new Material();
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing: a sound that would be heard is printed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;

        public void Play()
        {
            if (clip != null && enabled && volume > 0) Console.WriteLine("[sound] " + clip.name);
        }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null && enabled && volume * volumeScale > 0) Console.WriteLine("[sound] " + oneShot.name);
        }
    }
}
