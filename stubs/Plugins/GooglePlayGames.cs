// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi), which can't be had here.
// The platform is the engine's local one: sign-in with the host's user name, scores kept in memory, boards printed.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

    public enum UIStatus { Valid, InternalError, NotAuthorized, Timeout }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : Local
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        public static void Activate() { Social.Active = Instance; }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
        {
            ShowLeaderboardUI(leaderboardId);
            callback?.Invoke(UIStatus.Valid);
        }
    }
}
