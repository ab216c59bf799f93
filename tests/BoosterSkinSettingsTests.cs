using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoosterSkinSettingsTests : Play
{
    static string AdWatched(double secondsAgo) =>
        Save("{\"TotalStatistics\":{\"intelCollected\":400},\"LastRewardedAdTime\":\"" + DateTime.Now.AddSeconds(-secondsAgo).ToString("o") + "\"}");

    [Fact]
    public void TheBoosterCountsDownAndGivesItsPowerUpsAndHPAtTheNextStart()
    {
        Launch(Save("{\"TotalStatistics\":{\"intelCollected\":299}}"));
        Assert.StartsWith("booster locked", Do("booster"));

        Launch(Save("{\"TotalStatistics\":{\"intelCollected\":300}}"));
        var status = Do("booster");
        Assert.Matches("booster=0(5:00|4:59)", status);
        Assert.Contains("hp=2", status);

        Do("quit");
        Launch();
        status = Do("play");
        Assert.Contains("hp=2", status);
        Assert.Contains("powerups=SHIELD:1,MAGNET:1", status);
    }

    [Fact]
    public void TheBoosterLastsItsDurationAndItsTimerReadsMinutesAndSeconds()
    {
        Launch(AdWatched(200));
        Assert.True(GameManager.Instance.IsBoosterActive);
        Assert.Matches("^01:(40|39)$", GameManager.Instance.BoosterTimer);

        Launch(AdWatched(301));
        Assert.False(GameManager.Instance.IsBoosterActive);
        Assert.DoesNotContain("powerups=", Do("play"));
        Assert.Contains("hp=1", Do("wait 0"));
    }

    [Fact]
    public void ALockedRiderIsBoughtWithIntelThenSelected()
    {
        Launch(Save("{\"Intel\":150}"));
        Assert.Contains("unspent=150 ", Do("skin Sniper"));
        Assert.Contains("skin=\"Sniper\" price=100 locked", Do("wait 0"));

        var status = Do("press");
        Assert.Contains("unspent=50 ", status);
        Assert.Contains("price=100 unlocked", status);
        Assert.Contains("rider=Commander", status);

        status = Do("press");
        Assert.Contains("price=100 selected", status);
        Assert.Contains("rider=Sniper", status);
        Assert.Equal("Selected", ScreenManager.GetScreen<CustomizationScreen>().selectors[1].DescriptionText.text);

        status = Do("skin Robot", "press");
        Assert.Contains("price=300 locked", status);
        Assert.Contains("unspent=50 ", status);

        Assert.Contains("rider=Sniper", Do("rider Robot"));
        Assert.Contains("rider=Commander", Do("rider Commander"));

        Launch();
        Assert.Equal(1, PlayerData.Instance.UnlockedRiders[TankRider.Type.Sniper]);
        Assert.Equal(50, PlayerData.Instance.Intel);
    }

    [Fact]
    public void GraphicsSettingsApplyAndAreKeptForTheNextLaunch()
    {
        Launch();
        var camera = CameraScript.Instance;
        Assert.Contains("res=1440x810 ", Do("visual"));
        Do("post", "background", "film");
        Assert.False(camera.postProcessing.activeSelf);
        Assert.True(camera.filmEffect.activeSelf);
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<BackgroundGenerator>().layers.Count(l => l.activeSelf));

        Do("quit");
        var status = Launch();
        Assert.Contains("res=1440x810 settings=0,0,0,1 ", status);
        Assert.False(CameraScript.Instance.postProcessing.activeSelf);
        Assert.Contains("res=1920x1080 ", Do("visual"));
    }

    [Fact]
    public void TheReloadedSceneOfARestartShowsTheCameraEffectsOfTheSettings()
    {
        Launch();
        Do("play", "wait 1");
        Assert.Contains("settings=1,1,2,0 camera=PostProcessing layers=3 ", Do("restart"));
    }

    [Fact]
    public void SettingsRoundTripOnlyWithinTheirVersion()
    {
        var settings = new SettingsData();
        settings.VisualQuality++;
        settings.BackgroundQuality++;
        string data = settings.SerializeData();

        Assert.Equal("0,1,0,0", SettingsData.DeserializeData(data, SettingsData.Version).SerializeData());
        Assert.Equal(new SettingsData().SerializeData(), SettingsData.DeserializeData(data, SettingsData.Version - 1).SerializeData());
    }
}
