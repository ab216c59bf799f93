using UnityEngine;
using Xunit;

public class LaunchTests : Play
{
    [Fact]
    public void FirstLaunchShowsTheIntroAndALaterOneIsNotTheFirst()
    {
        var status = Launch();

        Assert.Contains("state=INTRO", status);
        Assert.Contains("screens=IntroScreen ", status);
        Assert.True(GameManager.Instance.isFirstRun);
        Assert.Equal(1, PlayerPrefs.GetInt("TimesLaunched"));
        Assert.True(GameAnalyticsSDK.GameAnalytics.Initialized);

        Do("quit");
        Launch();
        Assert.False(GameManager.Instance.isFirstRun);
        Assert.Equal(2, PlayerPrefs.GetInt("TimesLaunched"));
    }

    [Fact]
    public void GeneralSettingsSheetReplacesTheInspectorValues()
    {
        Launch();

        // The inspector holds 5, 5, 2, 5, 500, 0.5, 20, 3 and 3; the sheet has its own values.
        Assert.Equal(4, GlobalSettings.GamesBetweenAds);
        Assert.Equal(4.5f, GlobalSettings.MinutesBetweenAds);
        Assert.Equal(3f, GlobalSettings.MinutesBeforeFirstAd);
        Assert.Equal(6, GlobalSettings.PromoScreenInterval);
        Assert.Equal(300f, GlobalSettings.BoosterUnlockIntel);
        Assert.Equal(0.75f, GlobalSettings.BoosterSpawnInterval);
        Assert.Equal(15, GlobalSettings.AppRaterInterval);
        Assert.Equal(2, GlobalSettings.GamesBeforeFirstRater);
        Assert.Equal(50, GlobalSettings.ReviveUnlockIntel);
        Assert.Equal(5.0, GlobalSettings.RewardTimer);
    }
}
