/*
 * Scores the jump game: Activate looks a touched item up among the spawner's items; an eatable one
 * adds its coins to SaveManager.coinsCount and one point and is destroyed, any other ends the
 * round and opens the game over window with the score.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Jump game: eatable items the bear touches give coins and a point; any other ends the round.
/// </summary>
public class GameJumpController : MonoBehaviour {

    public static GameJumpController Instance;

    public bool isGameOver;

    public ItemSpawner spawner;
    public Text scoreText;

    int score;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        scoreText.text = score.ToString();
    }

    public void Activate(GameObject item)
    {
        if (isGameOver)
        {
            return;
        }

        // Copies are matched by their prefab's name plus "(Clone)", the name Instantiate gives
        // them.
        FlyItemStruct flyItem = System.Array.Find(spawner.items, i => item.name == i.prefab.name + "(Clone)");
        if (flyItem.eatable)
        {
            SaveManager.coinsCount += flyItem.coins;
            score++;
            scoreText.text = score.ToString();
            Destroy(item);
        }
        else
        {
            GameOver();
        }
    }

    void GameOver()
    {
        isGameOver = true;
        Windows.GetWindow<WindowGameOver>().OpenGameOver(score);
    }
}
