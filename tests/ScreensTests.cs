/*
 * Checks the scores screen, the screen stack and the level map through the status text that
 * commands return. Each test launches on a fresh save, drives the game with Do, and reads
 * PlayerData, ScreenManager or the scores screen itself. One test reaches the screen's private
 * waitingForScores field by reflection so it can act while a request is pending.
 */
using UnityEngine;
using Xunit;

public class ScreensTests : Play
{
    /// <summary>
    /// Looked up again on every read rather than cached.
    /// </summary>
    static ScoresScreen Scores => ScreenManager.GetScreen<ScoresScreen>();

    [Fact]
    public void SigningInShowsTheRankedScoresOfEachLevel()
    {
        Launch();
        // With no sign-in yet, opening scores shows the sign-in button and the player stays
        // LoggedOut.
        Assert.Contains("leaderboard=facebookButton", Do("scores"));
        Assert.Equal(SocialStatus.LoggedOut, PlayerData.Instance.SocialStatus);

        Assert.Contains("leaderboard=waitingSpinner", Do("login"));
        Assert.Equal(SocialStatus.LoggedIn, PlayerData.Instance.SocialStatus);
        Assert.Contains("leaderboard=NoScoresParent", Do("wait 2.1"));

        // An eight-second run, ended and given two seconds, leaves a Tundra score that the board
        // lists as row 1 with the saved top distance followed by an asterisk.
        Do("back", "play", "wait 8", "end", "wait 2");
        Assert.Contains("leaderboard=1.Player:" + PlayerData.Instance.TopDistance[Level.Tundra] + "*", Do("scores"));

        // Level 1 has no runs, so it shows the empty state; back on level 0 the player's row
        // returns.
        Assert.Contains("leaderboard=NoScoresParent", Do("level 1", "wait 0"));
        Assert.Contains("leaderboard=1.Player:", Do("level 0", "collection 1", "wait 0"));
    }

    [Fact]
    public void TheFirstFailureOffersSignInALaterOneTheError()
    {
        Launch();
        Assert.Contains("leaderboard=facebookButton", Do("scores"));
        // Signed out, the first request offers sign-in, a second on level 1 shows the connection
        // error, and reopening the screen offers sign-in again.
        Assert.Contains("leaderboard=UnableToConnectParent", Do("level 1"));
        Assert.Contains("leaderboard=facebookButton", Do("back", "scores"));
    }

    [Fact]
    public void OneScoreRequestAtATime()
    {
        Launch();
        PersistentSingleton<SocialManager>.Instance.LogIn();
        Do("play", "wait 8", "end", "scores", "login", "wait 2");
        // Frames are stepped until the screen is awaiting scores, so SetLevel lands mid-request.
        var waiting = typeof(ScoresScreen).GetField("waitingForScores", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        while (!(bool)waiting.GetValue(Scores)) PlayerLoop.Frame();

        // The level tab is refused while Tundra's scores are awaited, so a new load still asks for Tundra's.
        Scores.SetLevel(1);
        // Within 0.02 s the request completes and collection 0 still lists Tundra's row.
        Assert.Contains("leaderboard=1.Player:", Do("wait 0.02", "collection 0"));
    }

    [Fact]
    public void ATabChosenWhileTheRowsAwaitAnAvatarShowsItsOwnScoresOnly()
    {
        Launch();
        PersistentSingleton<SocialManager>.Instance.LogIn();
        Do("play", "wait 8", "end", "wait 2");
        // The player's avatar has not loaded yet: Tundra's row waits up to 20 s for it.
        typeof(GooglePlayGames.PlayGamesUserProfile).GetProperty("image").SetValue(Social.localUser, null);
        // The last leaderboard state in the status is the spinner, not rows.
        Assert.EndsWith("leaderboard=waitingSpinner", Do("scores"));

        Assert.EndsWith("leaderboard=NoScoresParent", Do("level 1"));
        // Past the 20 s avatar wait, Tundra's rows must still not replace level 1's empty state.
        Assert.EndsWith("leaderboard=NoScoresParent", Do("wait 21"));
    }

    [Fact]
    public void BackHidesTheTopmostScreenThatTakesItAndHudScreensStayOffTheStack()
    {
        Launch();
        // Play, skin and scores stack three screens; screens[0] is the UIScreen.
        Do("play", "skin Sniper", "scores");
        var screens = ScreenManager.Instance;
        Assert.Equal(Scores, screens.CurrentScreen);
        Assert.Equal(screens.screens[0], ScreenManager.GetScreen<UIScreen>());

        Scores.ignoreBackButton = true;
        var status = Do("back");
        // While scores ignores back, it stays shown and the customization screen beneath is not
        // hidden either.
        Assert.Contains("ScoresScreen", status);
        Assert.DoesNotContain("CustomizationScreen", status);

        Scores.ignoreBackButton = false;
        status = Do("back");
        // Back now hides scores, leaves no current screen and keeps the HUD.
        Assert.DoesNotContain("ScoresScreen", status);
        Assert.Contains("HUDScreen", status);
        Assert.Null(screens.CurrentScreen);
        Assert.Contains("HUDScreen", Do("back"));

        ScreenManager.ShowScreen<PauseScreen>();
        // Kill hides the pause screen without taking it off as current screen.
        ScreenManager.GetScreen<PauseScreen>().Kill();
        Assert.False(ScreenManager.GetScreen<PauseScreen>().IsVisible);
        Assert.Equal(ScreenManager.GetScreen<PauseScreen>(), screens.CurrentScreen);
    }

    [Fact]
    public void TheMapShowsTheSavedCheckpointAndTheRoadTravelledBeyondIt()
    {
        Launch();
        Do("play", "wait 14", "end");
        Assert.Equal(137, PlayerData.Instance.TopDistance[Level.Tundra]);

        var status = Do("map Tundra");
        // Checkpoints 2 and 3 stand at 120 and 180: 137 is 17/60 of the way.
        Assert.StartsWith("map 0:unlocked 1:unlocked 2:current 3:locked 4:locked 5:locked road0:1.00 road1:1.00 road2:0.28 road3:0.00", status);
        // An unplayed level marks its first checkpoint current.
        Assert.StartsWith("map 0:current 1:locked ", Do("map Swamp"));
    }
}
