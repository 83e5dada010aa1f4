// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi), which
// can't be had here. The platform is the engine's local one: sign-in with the host's user name,
// scores kept in memory, the board printed.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    public enum UIStatus
    {
        Valid = 1,
        InternalError = -2,
        NotAuthorized = -3,
        Timeout = -5,
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
                instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
        {
            ShowLeaderboardUI(leaderboardId);
            if (callback != null)
                callback(UIStatus.Valid);
        }
    }
}
