/*
 * Tracks achievement progress against thresholds loaded from a sheet at Start.
 * LoadAchievementsData fills achievementData. GetAchievementCurrentValue turns lifetime statistics
 * in PlayerData into clamped progress. Checkachievement compares that progress to the threshold
 * and, the first time it is reached, records completion in PlayerData, marks it in newAchievements
 * and shows a popup. Start must have run before either query method, since both read
 * achievementData.
 */
using System.Collections.Generic;
using CommonTypes;
using UnityEngine;

public class Achievements : PersistentSingleton<Achievements> {
    public struct AchievementData{
        public int count;
        public string name;
        public string description;
        public string id;
        public int reward;
        public int gc_points;
        public string spriteName;
        public AchievementData(int count, string name, string description, string id, int reward, int gc_points, string spriteName){
            this.count = count;
            this.name = name;
            this.description = description;
            this.id = id;
            this.reward = reward;
            this.gc_points = gc_points;
            this.spriteName = spriteName;
        }
    }

	public enum AchievementType{
		None,
		Gunner,
		DestroyTanks,
		DestroyHelis,
		Distance,
		Gunblade,
		Jump,
		Fly,
		Sonic,
		Double,
		Triple,
		Multi,
		Ultra,
		Monster,
		MrTruck,
		Hoop,
		Dunk,
		ItalianPlumber,
		Slasher,
		AngryBird,
		Rampage,
		Synchro,
		HatTrick,
		ClintEastwood,
		Hadouken,
		Spotlight,
		Strike,
		Farmed,
		Mirror,
		Smash,
		OneJump,
		COUNT
	}

	/// <summary>
	/// Filled only by LoadAchievementsData. Types with no sheet row are absent, so both query
	/// methods treat them as having no progress.
	/// </summary>
	public Dictionary<AchievementType, AchievementData> achievementData;
	/// <summary>
	/// Set alongside each completion in Checkachievement and recreated empty at Start, so it only
	/// holds completions made since then.
	/// </summary>
	public FlagMask<AchievementType> newAchievements;

	private BackgroundPopupScreen achievementPopupScreen;

	public override void Awake()
	{
		base.Awake();
	}

	public void Start(){
		achievementPopupScreen = ScreenManager.GetScreen<BackgroundPopupScreen> ();
		newAchievements = new FlagMask<AchievementType> ();
		LoadAchievementsData ();
	}
	
	/// <summary>
	/// Returns true only on the call that first completes an achievement. Once the flag is set in
	/// PlayerData.CompletedAchievements, later calls return false without reading progress. The
	/// popup screen is looked up again here if Start's lookup found none.
	/// </summary>
	public bool Checkachievement(AchievementType type){
		if (!achievementData.ContainsKey (type)) {
			return false;
		}
		if (!PlayerData.CompletedAchievements.IsSet (type)) {
			if (GetAchievementCurrentValue (type) >= achievementData [type].count) {
				PlayerData.CompletedAchievements.SetFlag (type);
				if(achievementPopupScreen == null){
					achievementPopupScreen = ScreenManager.GetScreen<BackgroundPopupScreen> ();
				}
				achievementPopupScreen.ShowText("Achievement Unlocked:\n"+ achievementData[type].name);
				newAchievements.SetFlag (type);
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Progress is read from lifetime totals and clamped to 0..count. With count 100 and 250
	/// bullets fired, Gunner reports 100, and a negative difference reports 0.
	/// </summary>
	public int GetAchievementCurrentValue(AchievementType type){
		if (!achievementData.ContainsKey (type)) {
			return 0;
		}
		var value = 0;
		switch (type) {
			case AchievementType.Gunner:
				value = PlayerData.TotalStatistics.bulletsFired;
				break;
			case AchievementType.Distance:
				value = PlayerData.TotalStatistics.distanceTraveled;
				break;
			case AchievementType.DestroyHelis:
			// Statistics kills value is recorded here, need to sum all custom heli values
			value += PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI] + 
				PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI_BULDOGER] +
				PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MOVING_HELI] +
				PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MINER_HELI];
				break;
		case AchievementType.DestroyTanks:
			// Tank kills are derived as all kills minus all heli kills, not the heli achievement's
			// clamped progress.
			value = (PlayerData.TotalStatistics.killedEnemies - (PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI] +
				PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.HELI_BULDOGER] +
				PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MOVING_HELI] +
				PlayerData.TotalStatistics.killedEnemiesTypes[EnemyManager.EnemyType.MINER_HELI]));
			break;
		case AchievementType.Jump:
                value = PlayerData.TotalStatistics.jumpsOnEnemies;
			break;
		case AchievementType.Gunblade:
                value = PlayerData.TotalStatistics.gunbladeKills;
			break;
		case AchievementType.Fly:
			value = PlayerData.timeInAir;
			break;
			case AchievementType.Sonic:
				
				break;
			default:
				// Achievement types whose name matches a StreakManager.StreakType name as a string
				// read that streak's total; a type with no matching name keeps 0.
				if(System.Enum.IsDefined(typeof(StreakManager.StreakType), type.ToString())){
					value = PlayerData.TotalStatistics.streaks[(StreakManager.StreakType)System.Enum.Parse(typeof(StreakManager.StreakType), type.ToString())];
				}
				break;
		}
		return Mathf.Clamp (value, 0, achievementData[type].count);

	}

	/// <summary>
	/// Each row supplies, by column: 0 and 1 text references for name and description, 3 count, 4
	/// reward, 5 gc_points, 6 id, 8 the AchievementType name and 9 the sprite name. int.Parse,
	/// Enum.Parse and Dictionary.Add throw on a non-numeric cell, an unknown type name or a second
	/// row for the same type.
	/// </summary>
	void LoadAchievementsData(){
		achievementData = new Dictionary<AchievementType, AchievementData> ();
        var achievementsDictionary = SheetManager.Dictionaries["AchievementsData"];


        foreach (var item in achievementsDictionary){
            var achievement = new AchievementData(int.Parse(item.Value[3]), SheetManager.GetTextFromReference(item.Value[0]), SheetManager.GetTextFromReference(item.Value[1]), item.Value[6], int.Parse(item.Value[4]), int.Parse(item.Value[5]), item.Value[9]);
            // Puts the threshold into the text, so "%d" with count 50 reads "50".
            achievement.description = achievement.description.Replace("%d", achievement.count.ToString());
            var achievementType = (AchievementType)System.Enum.Parse(typeof(AchievementType), item.Value[8]);

            achievementData.Add(achievementType, achievement);
        }
	}

    /// <summary>
    /// Pairs a type with its reward amount and data; the constructor leaves IsSpecial false, so any
    /// caller wanting it true sets it afterwards.
    /// </summary>
    public struct AchievementReward{
        public AchievementType type;
        public int reward;
        public AchievementData achievement;
        public bool IsSpecial;

        public AchievementReward(AchievementType type, int reward, AchievementData achievement){
            this.type = type;
            this.reward = reward;
            this.achievement = achievement;
            IsSpecial = false;
        }
    }
	
}
