/*
 * Holds game tuning values as inspector fields on a persistent singleton and exposes them through
 * static properties that read the singleton's instance. On Awake, LoadData overwrites the ad,
 * booster, app-rater and revive values with entries from the "GeneralSettings" sheet, so for those
 * the inspector values only apply until startup. The debug, start power-up, bonus-HP and
 * intel-reward fields are not read from the sheet and keep their inspector values. GameManager
 * reads the booster values through these properties during play.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GlobalSettings : PersistentSingleton<GlobalSettings>
{
    [Header("Debug")]
    [SerializeField]
    private bool simulateNoConnection;
    [SerializeField]
    private bool overrideGeneralSettings;

    [Header("Player")]
    [SerializeField]
    [Tooltip("Applied in next game")]
    private bool debugImmortal;
    [SerializeField]
    private int powerupOnStartLevel;
    [SerializeField]
    private List<PowerUpData.PowerUpType> powerupsOnStart;
    [SerializeField]
    private List<PowerUpData.PowerUpType> debugSpawnList;
    [SerializeField]
    private bool boosterBonusHP;
    [SerializeField]
    private List<PowerUpData.PowerUpType> boosterPowerupsOnStart;

    [Header("Ads")]
    [SerializeField]
    private int gamesBetweenAds = 5;
    [SerializeField]
    private float minutesBetweenAds = 5;
    [SerializeField]
    private float minutesBeforeFirstAd = 2;
    [SerializeField]
    private int promoScreenInterval = 5;
    [SerializeField]
    private int intelReward = 10;
    [SerializeField]
    private double rewardTimer = 5;

    [Header("Booster")]
    [SerializeField]
    private int boosterUnlockIntel = 500;
    [SerializeField]
    private float boosterDurationMinutes = 5;
    [SerializeField]
    private float boosterSpawnInterval = 0.5f;

    [Header("App rater")]
    [SerializeField]
    private int appRaterInterval = 20;
    [SerializeField]
    private int gamesBeforeFirstRater = 3;

    [Header("Revive")]
    [SerializeField]
    private int reviveUnlockIntel = 3;

    public static bool SimulateNoConnection { get { return false; } }


    public static bool DebugImmortal { get { return false; } }
    public static int PowerupOnStartLevel 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.powerupOnStartLevel;
        } 
    }
    public static List<PowerUpData.PowerUpType> PowerupsOnStart 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.powerupsOnStart;
        } 
    }
    public static List<PowerUpData.PowerUpType> DebugSpawnList 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.debugSpawnList;
        } 
    }


    public static int GamesBetweenAds 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.gamesBetweenAds;
        } 
    }
    public static float MinutesBetweenAds 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.minutesBetweenAds;
        } 
    }
    public static float MinutesBeforeFirstAd 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.minutesBeforeFirstAd;
        }
    }
    public static int PromoScreenInterval 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.promoScreenInterval;
        } 
    }
    public static int IntelReward 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.intelReward;
        } 
    }
    public static double RewardTimer 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.rewardTimer;
        } 
    }


    public static float BoosterUnlockIntel 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.boosterUnlockIntel;
        } 
    }
    public static float BoosterDurationMinutes 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.boosterDurationMinutes;
        } 
    }
    public static bool BoosterBonusHP { get { return PersistentSingleton<GlobalSettings>.Instance.boosterBonusHP; } }
    public static List<PowerUpData.PowerUpType> BoosterPowerupsOnStart 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.boosterPowerupsOnStart;
        } 
    }
    public static float BoosterSpawnInterval 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.boosterSpawnInterval;
        } 
    }

    public static int AppRaterInterval 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.appRaterInterval;
        } 
    }
    public static int GamesBeforeFirstRater 
    { 
        get 
        { 
            return PersistentSingleton<GlobalSettings>.Instance.gamesBeforeFirstRater;
        }
    }

    public static int ReviveUnlockIntel
    {
        get
        {
            return PersistentSingleton<GlobalSettings>.Instance.reviveUnlockIntel;
        }
    }

    public override void Awake()
    {
        base.Awake();
        LoadData();
    }

    /// <summary>
    /// Each entry is read from the first element of its string array. A missing key throws from the
    /// dictionary indexer and text that does not parse throws from Parse, so Awake stops before the
    /// remaining values are set.
    /// </summary>
    void LoadData()
    {
        Dictionary<string, string[]> settingsData = SheetManager.Dictionaries["GeneralSettings"];

        gamesBetweenAds = Int32.Parse(settingsData["gs_ads_games_interval"][0]);
        // Floats are parsed with the invariant culture so a value such as 0.5 reads the same on
        // devices whose locale uses a comma as decimal separator.
        minutesBetweenAds = Single.Parse(settingsData["gs_ads_minutes_interval"][0], CultureInfo.InvariantCulture);
        minutesBeforeFirstAd = Single.Parse(settingsData["gs_ads_first_after_minutes"][0], CultureInfo.InvariantCulture);
        promoScreenInterval = Int32.Parse(settingsData["gs_ads_promo_interval"][0]);
        
        boosterDurationMinutes = Single.Parse(settingsData["gs_booster_duration"][0], CultureInfo.InvariantCulture);
        // rewardTimer has no sheet entry; it copies the booster duration just parsed, so a
        // duration of 5 gives 5 for both.
        rewardTimer = boosterDurationMinutes;
        boosterUnlockIntel = Int32.Parse(settingsData["gs_booster_intel_requirement"][0]);
        boosterSpawnInterval = Single.Parse(settingsData["gs_booster_spawn_rate"][0], CultureInfo.InvariantCulture);

        appRaterInterval = Int32.Parse(settingsData["gs_apprater_minutes_interval"][0]);
        gamesBeforeFirstRater = Int32.Parse(settingsData["gs_apprater_games_first_time"][0]);

        reviveUnlockIntel = Int32.Parse(settingsData["gs_revive_intel_requirement"][0]);
    }
}
