// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): plain sign-in and leaderboards kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        // Best score per leaderboard id.
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        // Each activation starts a new session with no scores kept.
        public static void Activate()
        {
            Social.Active = new PlayGamesPlatform();
        }

        public ILocalUser localUser { get { return this; } }

        public void Authenticate(Action<bool> callback)
        {
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = scores.TryGetValue(board, out var best) ? Math.Max(best, score) : score;
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboard: " + (scores.Count == 0 ? "no scores"
                : string.Join(", ", scores.Select(s => "'" + s.Key + "' " + s.Value))));
        }
    }
}
