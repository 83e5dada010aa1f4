using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class WindowGameOver : GUIWindow {

    public Text scoreText;

    public int gameIndex;


    public void OpenWindow(int score, int bestScore)
    {
        scoreText.text = string.Format("Ваш счет:{0}<size=\"41\">\n(Лучший:{1})</size>", score, bestScore);

        Open();
    }

    public void _BackToValerka_()
    {
        LoadingManager.Instance.LoadScene("Main", "Загрузка сцены...");

        Close();
    }

    public void _TryAgain_()
    {

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

        Close();
    }

    public void _OpenLeaderboard_()
    {
        LeaderboardManager.Instance.TryShowLeaderboard(gameIndex);
    }
}
