using UnityEngine;

/// <summary>
/// A font of the own-text tattoo and its size.
/// </summary>
[System.Serializable]
public class FontPack
{
    public Font font;
    public int fontSize;
}
