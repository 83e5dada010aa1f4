/*
 * Connects the UI to the painter: a mode index sets the mode label and the painter's brush mode,
 * and the slider value becomes the brush size.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// GUI Manager.
/// </summary>
public class GUIManager : MonoBehaviour {
    public Text guiTextMode;
    public Slider sizeSlider;
    public TexturePainter painter;

    public void SetBrushMode(int newMode) {
        // Index 0 selects the mode with underlying value 1. Any other index selects value 0.
        Painter_BrushMode selectedMode = (Painter_BrushMode)(newMode == 0 ? 1 : 0);
        string colorString = selectedMode == Painter_BrushMode.PAINT ? "orange" : "purple";
        guiTextMode.text = "<b>Mode:</b><color=" + colorString + ">" + selectedMode.ToString() + "</color>";
        painter.SetBrushMode(selectedMode);
    }

    public void UpdateSizeSlider() {
        painter.SetBrushSize(sizeSlider.value);
    }
}
