/*
 * Connects the game to Google Play Games. On start it activates the platform and may sign the
 * player in. It also posts scores and opens the leaderboard screen. Sign-in outcomes are stored in
 * SaveManager so later launches can skip automatic sign-in. A static Instance points at the
 * component that woke last.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class LeaderboardManager : MonoBehaviour
{

    /// <summary>
    /// Starts sign-in only when the player is not signed in yet. If they already are, nothing
    /// happens and callback is not run. After sign-in, callback runs only on a true result.
    /// </summary>
    public void Authenticate(System.Action callback)
    {
        if (!Social.localUser.authenticated)
            Social.localUser.Authenticate((bool result) =>
            {
                SaveManager.authSuccess = result;
                if (result) callback();
            });
    }

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        var config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // Sign-in is tried on the first launch, or when the last stored result was a success.
        // After a failed try, later launches skip it. authTried is set before the result arrives.
        if (!SaveManager.authTried || SaveManager.authSuccess)
        {
            Authenticate(() =>
            {
                if (SaveManager.levelPoints > 10f) ReportGameScore(-1);
            });

            SaveManager.authTried = true;
        }
    }



    int currentGameIndex;


    public static LeaderboardManager Instance;

    string pointsLeaderboard = "LEADERBOARD_POINTS_ID";
    string[] gameLeaderboards = new string[] {
         "LEADERBOARD_GAME1_ID", "LEADERBOARD_GAME2_ID", "LEADERBOARD_GAME3_ID",
    };

    public void ReportGameScore(int gameIndex)
    {
        // Index -1 selects the points board, with levelPoints truncated to long. Index 0 to 2
        // selects a game board and reads score number gameIndex + 1, so index 0 reads the
        // "bestScore" key.
        string leaderboard = gameIndex == -1 ? pointsLeaderboard : gameLeaderboards[gameIndex];
        long score = gameIndex == -1 ? (long)SaveManager.levelPoints : SaveManager.GetGameScore(gameIndex + 1);
        if (Social.localUser.authenticated)
            Social.ReportScore(score, leaderboard,
                (bool success) =>
                {
                    if (success)
                        Debug.LogWarning("Reporting " + score + " in " + leaderboard + " : " + success);
                    else
                        Debug.LogWarning("Error report score");
                }
            );
    }

    public void TryShowLeaderboard(int gameIndex)
    {
        // Kept in a field because the sign-in callback reads it later, after this method has
        // returned.
        currentGameIndex = gameIndex;
        if (!Social.localUser.authenticated)
            Social.localUser.Authenticate((bool result) => ShowGameLeaderboard(result));
        else
            ShowGameLeaderboard();
    }

    void ShowGameLeaderboard(bool authenticated = true)
    {
        if (authenticated)
        {
            string leaderboard = currentGameIndex == -1 ? pointsLeaderboard : gameLeaderboards[currentGameIndex];
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard, LeaderboardTimeSpan.AllTime, null);
            SaveManager.leaderboardShown = true;
            SaveManager.authSuccess = authenticated;
        }
    }


    void Awake()
    {
        if (Instance != null)
            Destroy(gameObject);

        Instance = this;
    }
}
