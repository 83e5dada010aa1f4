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

        FlyItemStruct flyItem = FindItem(item);
        if (flyItem == null)
        {
            return;
        }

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

    /// <summary>
    /// The spawner's entry whose prefab the item was made from (a clone is named after its prefab
    /// with "(Clone)").
    /// </summary>
    FlyItemStruct FindItem(GameObject item)
    {
        foreach (FlyItemStruct flyItem in spawner.items)
        {
            if (flyItem.prefab != null && (item.name == flyItem.prefab.name + "(Clone)" || item.name == flyItem.prefab.name))
            {
                return flyItem;
            }
        }
        return null;
    }

    void GameOver()
    {
        isGameOver = true;

        int best = SaveManager.GetGameScore(2);
        if (score > best)
        {
            SaveManager.SetGameScore(2, score);
            best = score;
        }

        if (LeaderboardManager.Instance != null)
        {
            LeaderboardManager.Instance.ReportGameScore(1);
        }
        Windows.GetWindow<WindowGameOver>().OpenWindow(score, best);
    }
}
