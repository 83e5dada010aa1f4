/*
 * Shows the how-to button only while this page is enabled. HowToPlay pauses time and opens an info
 * dialog with the text at currentGameIndex, and the dialog's callback sets time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePage : MonoBehaviour {

	public GameObject howToButton;
	public GameObject[] gamesPages;
	private int currentGameIndex;
    private string[] howToTexts = { "Нажимай на экран, когда яблоко будет на прицеле.", "Успей нажать на медведя, пока он не сховался в норку.", "Нажимай на левую часть экрана чтобы повернуть Валерку налево, на правую - ну сам догадаешся:)" };

	private void OnEnable()
	{
		howToButton.SetActive(true);        
	}

	private void OnDisable()
	{
		howToButton.SetActive(false);
	}

	public void HowToPlay()
	{
		Time.timeScale = 0;
		Windows.GetWindow<WindowDialog>().OpenInfo(howToTexts[currentGameIndex], () => { Time.timeScale = 1f; });
	}
}
