/*
 * Drives the painting screen. The chosen brush, color and background are stored in SaveManager,
 * the shop windows are opened from here, and the chosen brush sprite is passed to the
 * TexturePainter. Applying stamps through the painter and adds one to BrushesCount. Unapplying
 * clears both the saved name and the painter's brush. The custom-text product name takes its own
 * route through WindowCustomBrush and loads no sprite. EmotionController plays voice clips at the
 * main steps.
 */
using System;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class PainterPage : MonoBehaviour
{
	public TexturePainter painter;

	public GameObject applyButton, unapplyButton, rotateButton, mirrorButton, angleButton, scaleButton, downButtons, clearButton;

	public Transform bearObject;

	public SkinnedMeshRenderer bearMesh;

	public Sprite brushPlaceHolder;

	public AudioClip[] randomClipsAfter, randomClipsBefore;

	public AudioClip firstTattoo, shop;

	private string randomString;

	/// <summary>
	/// The five edit buttons depend on whether the painter's cursor holds a sprite. The lower row
	/// and the clear button appear only when no brush name is saved.
	/// </summary>
	public void UpdateButtons()
	{
		applyButton.SetActive(painter.brushCursorRenderer.sprite != null);
		unapplyButton.SetActive(painter.brushCursorRenderer.sprite != null);
		mirrorButton.SetActive(painter.brushCursorRenderer.sprite != null);
		scaleButton.SetActive(painter.brushCursorRenderer.sprite != null);
		angleButton.SetActive(painter.brushCursorRenderer.sprite != null);

		downButtons.SetActive(SaveManager.SelectedBrush == string.Empty);

		clearButton.SetActive(SaveManager.SelectedBrush == string.Empty);
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		ModelController.Instance.UpdateColor();
        // A custom-text selection is dropped on every enable, so the page reopens with an empty
        // brush name.
        SaveManager.SelectedBrush = SaveManager.SelectedBrush == "Свой текст" ? string.Empty : SaveManager.SelectedBrush;
        UpdateBrush();
	}

	private void OnDisable()
	{
		ModelController.Instance.UpdateColor();
	}

	public void UpdateBrush()
	{
        // Custom text gets no sprite from the brushes window, so this branch only hides buttons.
        // clearButton ends up hidden because the name here is not empty.
        if (SaveManager.SelectedBrush == "Свой текст")
        {
            downButtons.SetActive(false);
            clearButton.SetActive(SaveManager.SelectedBrush == string.Empty);
            return;
        }
		Sprite brush = Windows.GetWindow<WindowBrushes>().GetSelectedBrush();
		painter.SetBrush(brush);
	}

	public void SelectColor(string productName)
	{
		SaveManager.SelectedColor = productName;
		ModelController.Instance.UpdateColor();
		Windows.GetWindow<WindowColors>().UpdateButtons();
		Windows.GetWindow<WindowColors>().Close();
	}

	public void _OpenBrushes_()
	{
		Windows.GetWindow<WindowBrushes>().Open();
		if (SaveManager.BrushesCount == 0)
		{
			EmotionController.Instance.Say(firstTattoo, false, false);
		}
		else
		{
			EmotionController.Instance.Say(shop, false, false);
		}
	}

	public void _OpenColors_()
	{
		Windows.GetWindow<WindowColors>().Open();

	}

	public void _OpenBackgrounds_()
	{
		Windows.GetWindow<WindowBackgrounds>().Open();
	}

	public void _Apply_()
	{
		downButtons.SetActive(true);
		// SelectedBrush must match exactly one product name. The painter receives the negation of
		// that product's exclusive flag.
		painter._DoAction_(!Windows.GetWindow<WindowBrushes>().products.SingleOrDefault((Product prod) => { return prod.name == SaveManager.SelectedBrush; }).exclusive);
		UpdateBrush();
		EmotionController.Instance.Say(randomClipsAfter[UnityEngine.Random.Range(0, randomClipsAfter.Length)], false, false);
		// _OpenBrushes_ checks whether this count is zero to choose the first-time clip.
		SaveManager.BrushesCount++;
		clearButton.SetActive(SaveManager.SelectedBrush == string.Empty);
	}

	public void SelectBrush(string productName)
	{
        // Any name that starts with the custom-text label comes here. It saves the name but skips
        // the voice clip and UpdateBrush.
        if (productName.StartsWith("Свой текст"))
        {
            Windows.GetWindow<WindowCustomBrush>().Open();
            Windows.GetWindow<WindowBrushes>().UpdateButtons();            
            Windows.GetWindow<WindowBrushes>().Close();
            SaveManager.SelectedBrush = productName;
            return;
        }

		EmotionController.Instance.Say(randomClipsBefore[UnityEngine.Random.Range(0, randomClipsBefore.Length)], false, false);
		SaveManager.SelectedBrush = productName;
		Windows.GetWindow<WindowBrushes>().UpdateButtons();
		Windows.GetWindow<WindowBrushes>().Close();
		downButtons.SetActive(false);
		clearButton.SetActive(SaveManager.SelectedBrush == string.Empty);
		// This runs last so that it reads the name saved above.
		UpdateBrush();
	}

	public void SelectBackground(string productName)
	{
		SaveManager.SelectedBackground = productName;
		Windows.GetWindow<WindowBackgrounds>().UpdateButtons();
		Windows.GetWindow<WindowBackgrounds>().Close();
		Windows.GetWindow<WindowBackgrounds>().UpdateBackground();
	}

	public void _UnApply_()
	{
		SaveManager.SelectedBrush = string.Empty;
		downButtons.SetActive(true);
		clearButton.SetActive(SaveManager.SelectedBrush == string.Empty);
		// The painter's brush is cleared directly. UpdateBrush then passes on whatever
		// GetSelectedBrush returns for the empty name.
		painter.SetBrush(null);
		UpdateBrush();
	}

	public void _Clear_()
	{
		Windows.GetWindow<WindowDialog>().OpenQuestion("Вы уверены, что хотите удалить все татуировки?", delegate
		{
			painter._ClearCanvas_();
			// SaveTexture runs 0.1 s later and is found by name, so renaming it stops the save
			// that follows a clear.
			Invoke("SaveTexture", 0.1f);

		}, null);
	}

	public void SaveTexture()
	{
		painter._DoAction_(true);
	}

	public void _Rotate_()
	{
		// A half turn is ignored while the bear is still tweening. The cursor flips at once on two
		// axes and is not tweened.
		if (!HOTween.IsTweening(bearObject))
		{
			HOTween.To(bearObject, 0.2f, "eulerAngles", bearObject.eulerAngles + Vector3.up * 180f);

			painter.brushCursor.transform.eulerAngles += Vector3.right * 180;
			painter.brushCursor.transform.eulerAngles += Vector3.up * 180;
		}
	}
}
