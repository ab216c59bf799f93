/*
 * Wraps Google Play Games sign-in and per-level leaderboards behind Unity's Social API, and
 * reports outcomes through static events. Awake activates the platform only on the kept instance,
 * and the Social calls go through that activated platform. Either sign-in path marks PlayerData as
 * logged in and raises Initialized. GetScores chains a score load into a profile load before
 * raising ScoresRecieved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Sign-in and leaderboards through Google Play Games, one leaderboard per level.
/// </summary>
public class SocialManager : PersistentSingleton<SocialManager>
{
    public static event Action Initialized, InitializationFailed, ScoresRecieved;

    public IScore[] LeaderboardData = new IScore[0];
    public Dictionary<string, IUserProfile> UserProfiles = new Dictionary<string, IUserProfile>();

    public override void Awake()
    {
        base.Awake();
        if (Instance == this)
        {
            PlayGamesPlatform.Activate();
        }
    }

    /// <summary>
    /// Signs in without asking the player; only a success is told.
    /// </summary>
    public void AuthCheck()
    {
        if (!Social.localUser.authenticated)
        {
            // A failed silent sign-in raises no event, whereas LogIn raises InitializationFailed.
            PlayGamesPlatform.Instance.Authenticate(SignInInteractivity.NoPrompt, success => { if (success) OnSignedIn(); });
        }
    }

    public void LogIn()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success) OnSignedIn();
            else InitializationFailed?.Invoke();
        });
    }

    void OnSignedIn()
    {
        PlayerData.Instance.SocialStatus = SocialStatus.LoggedIn;
        Initialized?.Invoke();
    }

    /// <summary>
    /// Loads the level's scores, ranked, and their players' profiles, then tells ScoresRecieved.
    /// </summary>
    public void GetScores(Level level, LeaderboardCollection collection)
    {
        Social.LoadScores(LeaderboardId(level), scores =>
        {
            LeaderboardData = scores;
            // Profiles are asked for only the loaded scores' users, and are keyed by id so that
            // each score's userID finds its profile.
            Social.LoadUsers(scores.Select(s => s.userID).ToArray(), users =>
            {
                UserProfiles = users.ToDictionary(u => u.id);
                ScoresRecieved?.Invoke();
            });
        });
    }

    public void SubmitScore(Level level, int score)
    {
        Social.ReportScore(score, LeaderboardId(level), success => Debug.Log("Score " + score + " reported: " + success));
    }

    static string LeaderboardId(Level level)
    {
        // Built from the enum name, so Level.Swamp gives "leaderboard_Swamp".
        return "leaderboard_" + level;
    }
}
