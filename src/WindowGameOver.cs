/*
 * Game-over window for the mini-game identified by gameIndex. It stores and reports the best
 * score, shows both scores, and offers a return to the Main scene, a replay of the current scene
 * or the leaderboard.
 */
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

    /// <summary>
    /// Ends a round of game gameIndex + 1: its best score is kept when beaten and reported to its
    /// leaderboard, and the window shows the score and the best.
    /// </summary>
    public void OpenGameOver(int score)
    {
        // A score of 12 with a saved best of 20 keeps 20; a score of 25 saves 25.
        int best = Mathf.Max(score, SaveManager.GetGameScore(gameIndex + 1));
        SaveManager.SetGameScore(gameIndex + 1, best);
        LeaderboardManager.Instance.ReportGameScore(gameIndex);
        OpenWindow(score, best);
    }

    public void _BackToValerka_()
    {
        LoadingManager.Instance.LoadScene("Main", "Загрузка сцены...");

        Close();
    }

    public void _TryAgain_()
    {

        // Reloads the active scene by its own name directly, without going through LoadingManager.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

        Close();
    }

    public void _OpenLeaderboard_()
    {
        LeaderboardManager.Instance.TryShowLeaderboard(gameIndex);
    }
}
