using System.Linq;
using UnityEngine;
using Xunit;

public class PauseRestartTests : Play
{
    static int Distance => PlayerData.currentDistance;

    [Fact]
    public void PauseStopsTheRunAndResumeLetsItGoOn()
    {
        Launch();
        Do("play", "wait 3");
        var status = Do("pause");
        Assert.Contains("state=PAUSE", status);
        Assert.Contains("PauseScreen", status);
        Assert.True(InputManager.Locked);
        int paused = Distance;

        Do("wait 3");
        Assert.Equal(paused, Distance);
        Assert.Equal(0f, Time.timeScale);

        status = Do("resume", "wait 1");
        Assert.Contains("state=GAME", status);
        Assert.DoesNotContain("PauseScreen", status);
        Assert.False(InputManager.Locked);
        Assert.InRange(Distance - paused, 9, 11);
    }

    [Fact]
    public void PauseOnlyFromARunAndResumeOnlyFromPause()
    {
        Launch();
        Assert.Contains("state=INTRO", Do("pause"));
        Assert.Equal(1f, Time.timeScale);

        Do("play");
        Assert.Contains("state=GAME", Do("resume"));
        Assert.False(ScreenManager.GetScreen<PauseScreen>().IsVisible);
    }

    [Fact]
    public void DelayedResumeRampsTimeFromStillToFull()
    {
        Launch();
        Do("play", "wait 1", "pause", "resume-slow 2");
        Assert.Contains("state=GAME", Do("wait 0"));
        Assert.InRange(Time.timeScale, 0f, 0.05f);

        Do("wait 0.98");
        Assert.InRange(Time.timeScale, 0.45f, 0.55f);
        int halfway = Distance;

        Do("wait 1.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Distance - halfway, 8, 13);
    }

    [Fact]
    public void RestartStartsANewRunOnAFreshSceneAndTheHandlerRunsOnce()
    {
        Launch();
        Do("play", "wait 5", "end", "wait 2");
        var oldTank = GameManager.Instance.Player;

        var status = Do("restart");
        Assert.False(oldTank);
        Assert.NotEqual(oldTank, GameManager.Instance.Player);
        Assert.Contains("state=GAME", status);
        Assert.Contains("HUDScreen", status);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Single(Object.FindObjectsOfType<PlayerData>());
        Assert.Equal(0f, PersistentSingleton<TransitionManager>.Instance.fade.color.a);

        // The next load is the menu's: the restart handler is gone and starts no run.
        status = Do("menu");
        Assert.Contains("state=MENU", status);
        Assert.Contains("screens=MenuScreen ", status);
    }

    [Fact]
    public void RestartFromThePauseScreenStartsANewRun()
    {
        Launch();
        Do("play", "wait 3", "pause");
        var status = Do("restart", "wait 1");

        Assert.Contains("state=GAME", status);
        Assert.Contains("HUDScreen", status);
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Distance, 5, 10);
    }

    [Fact]
    public void QuitSavesEverything()
    {
        Launch();
        Do("play", "wait 4");
        int top = PlayerData.Instance.TopDistance[Level.Tundra];
        Assert.Equal("quit", Do("quit"));

        Launch();
        Assert.Equal(top, PlayerData.Instance.TopDistance[Level.Tundra]);
    }
}
