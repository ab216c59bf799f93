/*
 * Plays story runs on Tundra and Swamp and checks checkpoint timing and placement, intel rewards,
 * the finish line, the run's end, resumed saves, level unlocking, endless play and the analytics
 * events sent. Tests start from an empty save or one written with Save, step time with "wait"
 * commands and then read the status text, PlayerData, scene objects and the static event
 * recorders. Placement checks measure checkpoints against the tank's x position.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class StoryRunTests : Play
{
    static float TankX => GameManager.Instance.Player.transform.position.x;

    [Fact]
    public void CheckpointsAreReachedOneAfterAnotherAndGiveTheirIntel()
    {
        Launch();
        var status = Do("play", "wait 7");

        // After seven seconds the first checkpoint is passed: 10 intel go to both unspent and
        // lifetime totals, a popup shows and one intel particle is in the scene.
        Assert.Contains("checkpoint=1 intel=10 unspent=10 lifetime=10", status);
        Assert.Contains("BackgroundPopupScreen", status);
        Assert.Contains("popup=\"Checkpoint reached!\"", status);
        Assert.Single(Object.FindObjectsOfType<IntelParticle>());

        // The second checkpoint brings intel to 25, 15 more than the first.
        Assert.Contains("checkpoint=2 intel=25 ", Do("wait 6"));
    }

    [Fact]
    public void TheFinishLineEndsTheLevelWithASummary()
    {
        Launch();
        var status = Do("play", "wait 31");
        // At 31 s the finish line starts the end sequence and marks Swamp as recently unlocked.
        Assert.Contains("state=ENDGAMESEQUENCE", status);
        Assert.Contains("popup=\"Area completed!\"", status);
        Assert.Contains("Swamp:RecentlyUnlocked", status);

        status = Do("wait 4");
        // Four seconds later the summary state shows its screen with checkpoint 5, top 300 and one
        // game counted.
        Assert.Contains("state=SUMMARY", status);
        Assert.Contains("SummaryScreen", status);
        Assert.Contains("checkpoint=5 ", status);
        Assert.Contains("top=300 games=1 ", status);
    }

    [Fact]
    public void EndingARunCountsTheGameAndSubmitsTheTopDistance()
    {
        Launch();
        // Signed in, so ending the run sends the top distance to the leaderboard.
        PersistentSingleton<SocialManager>.Instance.LogIn();
        Do("play", "wait 8");
        // Read before end so it can be compared with the submitted score.
        int top = PlayerData.Instance.TopDistance[Level.Tundra];
        var status = Do("end");
        Assert.Contains("state=SUMMARY", status);
        // The state changes at once, but the summary screen only appears after the two-second wait
        // below.
        Assert.DoesNotContain("SummaryScreen", status);
        Assert.Equal(1, PlayerData.TotalStatistics.gamesPlayed);
        // The run lasted about eight seconds, allowed ±0.1 s.
        Assert.InRange(PlayerData.TotalStatistics.timePlayed, 7.9f, 8.1f);
        long reported = 0;
        Social.LoadScores("leaderboard_Tundra", scores => reported = scores.Single().value);

        Assert.Contains("SummaryScreen", Do("wait 2"));
        // The board must hold a single score equal to the top distance read before the run ended.
        Assert.Equal(top, reported);
    }

    [Fact]
    public void AnalyticsHearTheStartTheCheckpointsAndTheEnd()
    {
        // The recorders are static and outlive earlier tests, so they are emptied before launch.
        GameAnalytics.Events.Clear();
        Analytics.Sent.Clear();
        Launch();
        // Taken after launch, before play, as the score expected in the first Start event.
        int startScore = PlayerData.currentDistance;
        Do("play", "wait 7", "end");

        // Passing checkpoint 0 at score 58 completes stage 0 and starts stage 1; ending at 68
        // fails stage 1.
        Assert.Equal(new[]
        {
            "progression Start:Tundra:0 score=" + startScore,
            "progression Complete:Tundra:0 score=58",
            "progression Start:Tundra:1 score=58",
            "progression Fail:Tundra:1 score=68",
        }, GameAnalytics.Events.Where(e => e.StartsWith("progression")));
        Assert.Contains("design GameSummary:Tundra:intelCollected=10", GameAnalytics.Events);
        Assert.Equal(new[] { "checkpointReached", "firstGame" }, Analytics.Sent.Select(e => e.name));
        var summary = Analytics.Sent.Last().parameters;
        Assert.Equal(10, summary["intelCollected"]);
        // checkpointIndex is sent as a string, while intelCollected and gamesPlayed are numbers.
        Assert.Equal("1", summary["checkpointIndex"]);
        Assert.Equal(1, summary["gamesPlayed"]);
    }

    [Fact]
    public void ALaterGameEndIsAGameSummary()
    {
        Analytics.Sent.Clear();
        // With three games saved, ending a one-second run counts a fourth and sends only
        // gameSummary, not firstGame.
        Launch(Save("{\"TotalStatistics\":{\"gamesPlayed\":3}}"));
        Do("play", "wait 1", "end");

        Assert.Equal("gameSummary", Analytics.Sent.Single().name);
        Assert.Equal(4, Analytics.Sent.Single().parameters["gamesPlayed"]);
    }

    [Fact]
    public void CheckpointsSpawnOnTheGround15To30AheadAndOnlyTheLastIsTheFinishLine()
    {
        Launch();
        Do("play");
        // Steps up to 2400 frames until the first checkpoint exists.
        for (int frame = 0; frame < 2400 && Object.FindObjectsOfType<Checkpoint>().Length == 0; frame++) PlayerLoop.Frame();
        var first = Object.FindObjectOfType<Checkpoint>();
        float ahead = first.transform.position.x - TankX;
        // Both bounds of the 15–30 range are shifted up by 2.
        Assert.InRange(ahead, 15f + 2, 30f + 2);
        // It stands at ground height, and the ground sits on the GROUND layer.
        Assert.Equal(0f, first.transform.position.y);
        Assert.Equal(LayerMask.NameToLayer("GROUND"), Object.FindObjectOfType<GroundGenerator>().gameObject.layer);
        Assert.False(first.IsFinishLine);

        // After 27 more seconds the newest checkpoint is the finish line, and it is the only one.
        Do("wait 27");
        var last = Object.FindObjectsOfType<Checkpoint>().Last();
        Assert.True(last.IsFinishLine);
        Assert.Equal(1, Object.FindObjectsOfType<Checkpoint>().Count(c => c.IsFinishLine));
    }

    [Fact]
    public void ACheckpointOverAGapInTheGroundWaitsForGroundUnderBothRays()
    {
        Launch();
        Do("play");
        // The first checkpoint stands 62 from the start: the ground stops 0.1 before it and goes
        // on 0.2 after it, under the second ray only.
        float x = PlayerData.startDistance + 62;
        var ground = Object.FindObjectOfType<GroundGenerator>().GetComponent<BoxCollider2D>();
        // Kept so the gap can be closed again below.
        var (size, at) = (ground.size, ground.transform.position);
        ground.size = new Vector2(100, 2);
        // The box is 100 wide, so its centre at x − 50.1 puts its right edge at x − 0.1; the
        // second box, centred at x + 50.2, begins at x + 0.2.
        ground.transform.position = new Vector3(x - 0.1f - 50, -1);
        var beyond = new GameObject("GroundBeyond") { layer = ground.gameObject.layer };
        beyond.transform.position = new Vector3(x + 0.2f + 50, -1);
        beyond.AddComponent<BoxCollider2D>().size = new Vector2(100, 2);

        Do("wait 4");
        // With one ray over the gap, no checkpoint is spawned in four seconds.
        Assert.Empty(Object.FindObjectsOfType<Checkpoint>());

        (ground.size, ground.transform.position) = (size, at);
        Do("wait 0.1");
        // Once the ground is whole again, the checkpoint appears within 0.1 s exactly at (x, 0).
        Assert.Equal(new Vector3(x, 0), Object.FindObjectsOfType<Checkpoint>().Single().transform.position);
    }

    [Fact]
    public void ASavedCheckpointIsWhereTheRunStartsTouchedBesideTheTank()
    {
        // Saved at checkpoint 2 with a top distance of 130.
        Launch(Save("{\"CheckpointIndex\":{\"Tundra\":2},\"TopDistance\":{\"Tundra\":130}}"));
        var status = Do("play");

        var spawned = Object.FindObjectsOfType<Checkpoint>().Single();
        // The resumed checkpoint is already touched and shows its touched object, 25.5–26 ahead of
        // the tank.
        Assert.True(spawned.Touched);
        Assert.True(spawned.TouchedStateObject.activeSelf);
        Assert.InRange(spawned.transform.position.x - TankX, 25.5f, 26f);
        // The run starts at distance 94, and the HUD stays hidden until the wait below.
        Assert.Contains("distance=94 ", status);
        Assert.DoesNotContain("HUDScreen", status);

        status = Do("wait 3");
        Assert.Contains("HUDScreen", status);
        // A resumed run starts with no intel; the next checkpoint then gives 20.
        Assert.Contains("checkpoint=2 intel=0 ", status);
        Assert.Contains("checkpoint=3 intel=20 ", Do("wait 6"));
    }

    [Fact]
    public void AFinishedLevelUnlocksTheNextWhichIsThenChosenAndPlayedWhileALockedOneIsRefused()
    {
        Launch();
        // Thirty-five seconds finishes Tundra; Industrial stays locked, so the level is still
        // Tundra.
        Do("play", "wait 35", "menu");
        Assert.Contains("level=Tundra ", Do("select Industrial"));
        var status = Do("select Swamp");
        Assert.StartsWith("map 0:current 1:locked ", status);
        Assert.Contains("level=Swamp ", status);

        // Swamp's first checkpoint stands at 80, Tundra's at 60.
        Assert.Contains("checkpoint=0 intel=0 ", Do("play", "wait 7"));
        Assert.Contains("checkpoint=1 intel=10 ", Do("wait 3"));
        // Tundra's finished progress is kept while Swamp is played.
        Assert.Equal(5, PlayerData.Instance.CheckpointIndex[Level.Tundra]);
        Assert.Equal(300, PlayerData.Instance.TopDistance[Level.Tundra]);
    }

    [Fact]
    public void AfterTheLastCheckpointTheRunIsEndlessAndNothingSpawnsBeyondIt()
    {
        // A save past Tundra's last checkpoint makes the run endless, and the one checkpoint
        // spawned is not a finish line.
        Launch(Save("{\"CheckpointIndex\":{\"Tundra\":5}}"));
        var status = Do("play");
        Assert.Contains("mode=ENDLESS", status);
        Assert.False(Object.FindObjectsOfType<Checkpoint>().Single().IsFinishLine);

        Do("wait 20");
        // Twenty seconds on, no checkpoint exists and the index stays 5.
        Assert.Empty(Object.FindObjectsOfType<Checkpoint>());
        Assert.Contains("checkpoint=5 ", Do("wait 0"));
    }
}
