using System.Linq;
using UnityEngine;
using Xunit;
using Type = Achievements.AchievementType;

public class AchievementsStreaksTests : Play
{
    const string Kills = "{\"TotalStatistics\":{\"bulletsFired\":600,\"killedEnemies\":60,\"killedEnemiesTypes\":{\"HELI\":20,\"MINER_HELI\":15},\"streaks\":{\"Double\":10,\"Triple\":3}}}";

    [Fact]
    public void AnAchievementUnlocksOnceWithAPopup()
    {
        Launch(Save(Kills));
        var status = Do("achieve Gunner");
        Assert.StartsWith("unlocked: True", status);
        Assert.Contains("popup=\"Achievement Unlocked: Gunner\"", status);
        Assert.Equal("Fire 500 bullets", Achievements.Instance.achievementData[Type.Gunner].description);

        Assert.StartsWith("unlocked: False", Do("achieve Gunner"));
        Assert.StartsWith("unlocked: False", Do("achieve Sonic"));
        Assert.StartsWith("unlocked: False", Do("achieve Distance"));

        Do("quit");
        Launch();
        Assert.True(PlayerData.CompletedAchievements.IsSet(Type.Gunner));
        Assert.StartsWith("unlocked: False", Do("achieve Gunner"));
    }

    [Fact]
    public void ProgressIsClampedTankKillsAreKillsLessHeliKillsAndStreaksAreFoundByName()
    {
        Launch(Save(Kills));
        var achievements = Achievements.Instance;

        Assert.Equal(500, achievements.GetAchievementCurrentValue(Type.Gunner));
        // The heli achievement's progress stops at its 30, yet all 35 heli kills leave 60 - 35 tank kills.
        Assert.Equal(30, achievements.GetAchievementCurrentValue(Type.DestroyHelis));
        Assert.Equal(25, achievements.GetAchievementCurrentValue(Type.DestroyTanks));
        Assert.Equal(10, achievements.GetAchievementCurrentValue(Type.Double));
        Assert.Equal(3, achievements.GetAchievementCurrentValue(Type.Triple));
        Assert.Equal(0, achievements.GetAchievementCurrentValue(Type.Sonic));
    }

    [Fact]
    public void StreaksPopUpInTurnAboveTheTankAndGoAfterFiveSeconds()
    {
        Launch();
        Assert.StartsWith(Commands.Usage, Do("streak Early"));
        Do("play", "wait 1");
        var status = Do("streak Double", "streak Triple", "streak Multi");
        Assert.Contains("streaks=\"Double\"", status);
        var first = UnityEngine.Object.FindObjectOfType<StreakElement>();
        Assert.Equal(GameManager.Instance.Player.transform.position.y + 2, first.transform.position.y);
        Assert.Contains("ShowStreak", first.GetComponent<Animator>().triggers);

        Assert.Contains("streaks=\"Double\"", Do("wait 0.05"));
        Assert.Contains("streaks=\"Double|Triple\"", Do("wait 0.1"));
        Assert.Contains("streaks=\"Double|Triple|Multi\"", Do("wait 0.1"));
        Assert.Contains("streaks=\"\"", Do("wait 5"));
        Assert.DoesNotContain(ScreenManager.GetScreen<StreakScreen>().transform.parent.GetComponentsInChildren<Transform>(), t => t.name == "StreakPacket");

        var kill = new KillStreak(EnemyManager.EnemyType.HELI, KillStreak.KilledBy.DUNK, 1.5f, true, 1f);
        Assert.Equal(KillStreak.KilledBy.DUNK, kill.killedBy);
        Assert.Equal(KillStreak.KilledBy.NULL, new KillStreak(EnemyManager.EnemyType.TANK, null, 2f, false, 0f).killedBy);
    }

    [Fact]
    public void ATauntShowsOverTheTankForSevenSecondsUnlessTheHudIsOff()
    {
        Launch();
        Do("play");
        var status = Do("taunt");
        var taunt = System.Text.RegularExpressions.Regex.Match(status, "bubbles=\"([^\"]*)\"").Groups[1].Value;
        Assert.Contains(taunt, PersistentSingleton<ResourcesManager>.Instance.taunts);
        Assert.Contains("bubbles=\"" + taunt, Do("wait 6.9"));
        Assert.Contains("bubbles=\"\"", Do("wait 0.2"));

        GameManager.Instance.DisableHud = true;
        Assert.Contains("bubbles=\"\"", Do("taunt"));
    }

    [Fact]
    public void InteractablesMoveToItemsAndGoWhen35FromTheCamera()
    {
        Launch();
        Do("play", "wait 7");
        Assert.Equal(LayerMask.NameToLayer("ITEMS"), UnityEngine.Object.FindObjectOfType<IntelParticle>().gameObject.layer);

        var passed = UnityEngine.Object.FindObjectOfType<Checkpoint>();
        Assert.True(passed.Touched);
        float distance = 0;
        while (passed)
        {
            distance = Vector3.Distance(CameraScript.Instance.transform.position, passed.transform.position);
            PlayerLoop.Frame();
        }
        Assert.InRange(distance, 35f - 0.2f, 35f);
    }
}
