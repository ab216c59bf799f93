// Stand-in for Google Play Games (GooglePlayGames): a sign-in and leaderboard service kept in memory.
// Silent sign-in fails; an interactive sign-in succeeds for one local user. Scores reported while
// signed in are kept per leaderboard, best per user (a signed-out report fails), and score and user
// loads are answered from them, ranked; score loads answer on the next frame, as a service's replies
// come later.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum SignInInteractivity { NoPrompt, CanPromptAlways }
}

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        public string userName { get; internal set; }
        public string id { get; internal set; }
        public Texture2D image { get; internal set; }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        public bool authenticated { get; internal set; }
        public void Authenticate(Action<bool> callback) => PlayGamesPlatform.Instance.Authenticate(SignInInteractivity.CanPromptAlways, callback);
    }

    class PlayGamesScore : IScore
    {
        public string userID { get; set; }
        public int rank { get; set; }
        public long value { get; set; }
        public string formattedValue => value.ToString();
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser { userName = "Player", id = "local", image = new Texture2D(1, 1) };
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        public ILocalUser localUser => user;

        /// <summary>Makes a new service the one that Social uses.</summary>
        public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = Instance = new PlayGamesPlatform());

        public void Authenticate(SignInInteractivity interactivity, Action<bool> callback)
        {
            user.authenticated |= interactivity == SignInInteractivity.CanPromptAlways;
            callback(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback(false); return; }
            if (!boards.TryGetValue(board, out var scores)) boards[board] = scores = new Dictionary<string, long>();
            scores[user.id] = Math.Max(score, scores.GetValueOrDefault(user.id));
            callback(true);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback) => PlayerLoop.replies.Add(() =>
            callback(boards.GetValueOrDefault(leaderboardID, new Dictionary<string, long>()).OrderByDescending(s => s.Value)
                .Select((s, i) => (IScore)new PlayGamesScore { userID = s.Key, value = s.Value, rank = i + 1 }).ToArray()));

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) =>
            callback(userIDs.Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray());

        public void ShowLeaderboardUI() { }
    }
}
