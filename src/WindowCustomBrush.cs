/*
 * Text-brush editor. The player types text in a chosen font, and _SetText_ copies the text, font,
 * size and font material onto tatooMesh before calling the painter's SetBrushText and closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowCustomBrush : GUIWindow
{

    public InputField input;

    public TextMesh tatooMesh;
    public TexturePainter painter;

    public FontPack[] fonts;

    int currentFontNum;

    void OnEnable()
    {
        // Each enable advances to the next font and wraps at the end; with three fonts, successive
        // opens show fonts 1, 2 and 0.
        _ChangeFont();
    }

    public void _SetText_()
    {
        if (input.text.Length == 0)
        {
            return;
        }

        tatooMesh.text = input.text;
        tatooMesh.font = input.textComponent.font;
        tatooMesh.fontSize = input.textComponent.fontSize;
        tatooMesh.GetComponent<MeshRenderer>().sharedMaterial = input.textComponent.font.material;

        painter.SetBrushText();
        Close();
    }

    public void _ChangeFont()
    {
        currentFontNum++;

        if (currentFontNum > fonts.Length - 1)
        {
            currentFontNum = 0;
        }

        input.textComponent.font = fonts[currentFontNum].font;
        input.textComponent.fontSize = fonts[currentFontNum].fontSize;
    }

    public void _Close_()
    {
        // _Close_ also clears the saved brush selection, while _Cancel_ only closes.
        SaveManager.SelectedBrush = string.Empty;
        Close();
    }

    public void _Cancel_()
    {
        Close();
    }

    public void _BackToSettings_()
    {
        Windows.GetWindow<WindowSettings>().Open();
        Close();
    }

}
