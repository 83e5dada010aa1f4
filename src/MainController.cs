/*
 * A scene controller that sets up normal time scale, no screen sleep and a 60 fps target, exposed
 * through the static Instance. On Start it refreshes the background and clothes and plays a random
 * greeting after one second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainController : MonoBehaviour
{
	public static MainController Instance;

	public AudioClip[] helloClips;

	public WindowBackgrounds backWindow;

	[Header("Properties")]
	public AudioClip[] clips;

	public GameObject bearCollider;

	public Text coinsText;

	public Image adsShadow;

	private void Awake()
	{
		Instance = this;

		Time.timeScale = 1f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Application.targetFrameRate = 60;
	}

	public void Start()
	{
		// Invoke finds the method by its name, so renaming SayHello stops the greeting.
		Invoke("SayHello", 1f);
		backWindow.UpdateBackground();
		Windows.GetWindow<WindowClothes>().UpdateClothObjects();
	}

	private void SayHello()
	{
		EmotionController.Instance.Say(helloClips[Random.Range(0, helloClips.Length)], false, false);
	}

	public void UpdateCoinsCount()
	{
		Windows.GetWindow<WindowBrushes>().UpdateCoinsCount();
	}
}
