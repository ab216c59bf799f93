/*
 * Reports game-start, game-end and checkpoint events to GameAnalytics and Unity Analytics.
 * SendEvent, skipped in debug builds, snapshots the current run from PlayerData, Statistics,
 * GameManager and LevelManager into one AnalyticsEventData through CreateEvent. It then hands that
 * same object to three senders in turn: progression events for story mode, per-value design events
 * for game ends, and one Unity custom event with all parameters. Each sender filters by event type
 * on its own, so a single call may reach one, two or all three outputs. Initialize starts the
 * GameAnalytics SDK separately from sending.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine.Analytics;

public class AnalyticsManager
{
	#region Unity Analytic Event Names
	
	private const string UNITY_EVENT_GAME_END = "gameSummary";
	private const string UNITY_EVENT_FIRST_GAME_END = "firstGame";
	private const string UNITY_EVENT_CHECKPOINT = "checkpointReached";
	
	#endregion
	
	
	#region GameAnalytics Event Names
	
	private const string GA_EVENT_GAME_END = "gameEnd";
	private const string GA_EVENT_FIRST_GAME_END = "firstGameEnd";
	private const string GA_EVENT_CHECKPOINT = "checkpointReached";
	
	#endregion
	
	
	#region Unity Analytic Parameter Names
	
	private const string UNITY_PARAM_SURVIVED_TIME_OLD = "gameTimeMinutes";
	private const string UNITY_PARAM_SURVIVED_MINUTES = "gameplayTime";
	private const string UNITY_PARAM_INTEL = "intelCollected";
	private const string UNITY_PARAM_SCORE = "score";
	private const string UNITY_PARAM_DISTANCE = "traveledDistance";
	private const string UNITY_PARAM_KILLED_BY = "killedBy";
	private const string UNITY_PARAM_MODE = "gameMode";
	private const string UNITY_PARAM_REVIVE = "reviveUsed";
	private const string UNITY_PARAM_BOOST = "boostEnabled";
	private const string UNITY_PARAM_GAME_COUNT = "gamesPlayed";
	private const string UNITY_PARAM_LEVEL = "level";
	private const string UNITY_PARAM_CHECKPOINT_INDEX = "checkpointIndex";
	private const string UNITY_PARAM_CHECKPOINTS_PASSED = "checkpointsInARow";	
	
	#endregion
	
	
	#region GameAnalytics Parameter Names
	
	private const string GA_PARAM_SURVIVED_MINUTES = "survivedMinutes";
	private const string GA_PARAM_SURVIVED_SECONDS = "survivedSeconds";
	private const string GA_PARAM_INTEL = "intelCollected";
	private const string GA_PARAM_SCORE = "score";
	private const string GA_PARAM_DISTANCE = "traveledDistance";
	private const string GA_PARAM_KILLED_BY = "killedBy";
	private const string GA_PARAM_MODE = "gameMode";
	private const string GA_PARAM_REVIVE = "reviveUsed";
	private const string GA_PARAM_BOOST = "boostEnabled";
	private const string GA_PARAM_GAME_COUNT = "gamesPlayedCount";
	private const string GA_PARAM_LEVEL = "level";
	private const string GA_PARAM_CHECKPOINT_INDEX = "checkpointIndex";
	private const string GA_PARAM_CHECKPOINTS_PASSED = "checkpointsPassed";
	
	
	#endregion	
	
	
	#region Parameter category for GameAnalytics
	
	private const string GA_PARAM_GAMESUMMARY = "GameSummary";
	
	#endregion
	
	/// <summary>
	/// Created lazily on first use of Instance. The class holds no other state, so the instance
	/// only gives the senders an object to run on.
	/// </summary>
	private static AnalyticsManager instance = null;
	
	public static AnalyticsManager Instance
	{
		get
		{
			if (instance == null)
				instance = new AnalyticsManager();
				
			return instance;
		}
	}
	
	
	public static void Initialize()
	{
		GameAnalytics.Initialize();
	}
	
	
	/// <summary>
	/// survivedTime is in seconds; CreateEvent derives minutes from it, so 150 gives 2.5. In a
	/// debug build nothing is sent to any service.
	/// </summary>
	public static void SendEvent(AnalyticsEventType eventType, float survivedTime)
	{
		if (Debug.isDebugBuild)
			return;

		var eventData = Instance.CreateEvent(eventType, survivedTime);

		Instance.SendProgressionEvent(eventData);
		Instance.SendCustomGameAnalyticsEvent(eventData);
		Instance.SendUnityEvent(eventData);			
	}
	
	
	/// <summary>
	/// Every field is read at call time, so the data reflects state at the moment SendEvent runs.
	/// Score and SurvivedDistance come from two different PlayerData fields, currentDistance and
	/// currentTraveledDistance.
	/// </summary>
	private AnalyticsEventData CreateEvent(AnalyticsEventType eventType, float survivedTime)
	{
		var eventData = new AnalyticsEventData()
		{
			EventType = eventType,
			SurvivedTime = survivedTime,
			SurvivedTimeMinutes = survivedTime / 60,
			IntelCollected = PlayerData.intelCollected,
			Score = PlayerData.currentDistance,
			SurvivedDistance = PlayerData.currentTraveledDistance,
			KilledBy = Statistics.Instance.nemesis,		
			GameMode = GameManager.Instance.Mode,
			ReviveUsed = GameManager.Instance.PlayerRevived,
			BoostEnabled = GameManager.Instance.IsBoosterActive,
			GamesPlayed = PlayerData.TotalStatistics.gamesPlayed,
			Level = LevelManager.CurrentLevel,
			CheckpointIndex = PlayerData.Instance.CurrentLevelCheckpointIndex,
			CheckpointsPassed = PlayerData.currentCheckpointsInaRow,
		};
		
		// A game end's type follows the lifetime count: 1 or less gives FirstGameEnd, anything
		// else GameEnd. Other event types stay as requested.
		if (eventType == AnalyticsEventType.GameEnd || eventType == AnalyticsEventType.FirstGameEnd)
			if (PlayerData.TotalStatistics.gamesPlayed <= 1)
				eventData.EventType = AnalyticsEventType.FirstGameEnd;
			else
				eventData.EventType = AnalyticsEventType.GameEnd;
			
		return eventData;
	}
	
	
	/// <summary>
	/// Sends one design event per value, named "GameSummary:" plus the level's string form plus ":"
	/// plus the parameter name; a run's score on level X becomes "GameSummary:X:score". KilledBy
	/// and GameMode are sent as their integer values. Only game ends pass the filter.
	/// </summary>
	private void SendCustomGameAnalyticsEvent(AnalyticsEventData eventData)
	{
		if (eventData.EventType != AnalyticsEventType.GameEnd &&
			eventData.EventType != AnalyticsEventType.FirstGameEnd)
		{
			return;
		}
		
		var eventCategory = GA_PARAM_GAMESUMMARY + ":" + eventData.Level + ":";

		
		// time
		var parameterName = string.Empty;		
		
		parameterName = eventCategory + GA_PARAM_SURVIVED_MINUTES;
		GameAnalytics.NewDesignEvent(parameterName, eventData.SurvivedTimeMinutes);
		
		parameterName = eventCategory + GA_PARAM_SURVIVED_SECONDS;
		GameAnalytics.NewDesignEvent(parameterName, eventData.SurvivedTime);		
		
		// intel
		parameterName = eventCategory + GA_PARAM_INTEL;
		GameAnalytics.NewDesignEvent(parameterName, eventData.IntelCollected);

		// score
		parameterName = eventCategory + GA_PARAM_SCORE;
		GameAnalytics.NewDesignEvent(parameterName, eventData.Score);

		// distance
		parameterName = eventCategory + GA_PARAM_DISTANCE;
		GameAnalytics.NewDesignEvent(parameterName, eventData.SurvivedDistance);
		
		// killing agent
		parameterName = eventCategory + GA_PARAM_KILLED_BY;
		GameAnalytics.NewDesignEvent(parameterName, (int)eventData.KilledBy);
				
		// game mode
		parameterName = eventCategory + GA_PARAM_MODE;
		GameAnalytics.NewDesignEvent(parameterName, (int)eventData.GameMode);
		
		// games played
		parameterName = eventCategory + GA_PARAM_GAME_COUNT;
		GameAnalytics.NewDesignEvent(parameterName, eventData.GamesPlayed);
				
		// checkpoint
		parameterName = eventCategory + GA_PARAM_CHECKPOINT_INDEX;
		GameAnalytics.NewDesignEvent(parameterName, eventData.CheckpointIndex);
		
		// checkpoints in a row
		parameterName = eventCategory + GA_PARAM_CHECKPOINTS_PASSED;
		GameAnalytics.NewDesignEvent(parameterName, eventData.CheckpointsPassed);
		
		// revive
		parameterName = eventCategory + GA_PARAM_REVIVE;
		if (eventData.ReviveUsed)
			GameAnalytics.NewDesignEvent(parameterName);

		// boost
		parameterName = eventCategory + GA_PARAM_BOOST;
		if (eventData.BoostEnabled)
			GameAnalytics.NewDesignEvent(parameterName);
	}

	/// <summary>
	/// Progression events are sent only in STORY mode and use the level's string and the checkpoint
	/// index as a string for the two progression tiers. Either kind of game end counts as a Fail at
	/// the checkpoint the run was on.
	/// </summary>
	private void SendProgressionEvent(AnalyticsEventData eventData)
	{
		Debug.Log("GA: Trying to send Progression Event");
		
		if (eventData.GameMode != GameManager.GameMode.STORY)
		{
			Debug.Log("GA: GameMode is not story. Aborting progression event.");
			return;
		}
		
		switch (eventData.EventType)
		{
			case AnalyticsEventType.FirstGameEnd:
				SendProgressionEvent(GAProgressionStatus.Fail, eventData.Level, eventData.CheckpointIndex, eventData.Score);
				break;
			case AnalyticsEventType.GameEnd:
				SendProgressionEvent(GAProgressionStatus.Fail, eventData.Level, eventData.CheckpointIndex, eventData.Score);
				break;
			// A reached checkpoint closes the previous one and opens the new one: with
			// CheckpointIndex 3 this sends Complete for "2", then Start for "3".
			case AnalyticsEventType.CheckpointReached:
				SendProgressionEvent(GAProgressionStatus.Complete, eventData.Level, eventData.CheckpointIndex - 1, eventData.Score);
				SendProgressionEvent(GAProgressionStatus.Start, eventData.Level, eventData.CheckpointIndex, eventData.Score);
				break;
			case AnalyticsEventType.GameStart:
				SendProgressionEvent(GAProgressionStatus.Start, eventData.Level, eventData.CheckpointIndex, eventData.Score);
				break;
		}
		
		// Logged even when the event type matched no case and nothing was sent.
		Debug.Log("GA: Sending Progression Event");
	}
	
	private void SendProgressionEvent(GAProgressionStatus status, Level level, int checkpoint, int score)
	{
		GameAnalytics.NewProgressionEvent(status, level.ToString(), checkpoint.ToString(), score);
	}
	
	
	#region Unity Analytics
	
	/// <summary>
	/// GameStart, and any other type without a case, maps to an empty name, which SendUnityEvent
	/// treats as a signal not to send.
	/// </summary>
	private string GetUnityEventName(AnalyticsEventType eventType)
	{
		switch (eventType)
		{
			case AnalyticsEventType.FirstGameEnd:
				return UNITY_EVENT_FIRST_GAME_END;
			case AnalyticsEventType.GameEnd:
				return UNITY_EVENT_GAME_END;
			case AnalyticsEventType.CheckpointReached:
				return UNITY_EVENT_CHECKPOINT;
			default:
				return string.Empty;
		}
	}
	
	
	/// <summary>
	/// Unlike the design events, every parameter goes into one event here. Enums and the checkpoint
	/// index are sent as their ToString text, and the booleans are sent as values whether true or
	/// false.
	/// </summary>
	private void SendUnityEvent(AnalyticsEventData eventData)
	{
		var eventName = GetUnityEventName(eventData.EventType);
		
		if (string.IsNullOrEmpty(eventName))
		{
			return;
		}
		
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(UNITY_PARAM_SURVIVED_TIME_OLD, eventData.SurvivedTime * 60f);
		parameters.Add(UNITY_PARAM_SURVIVED_MINUTES, eventData.SurvivedTimeMinutes);
		parameters.Add(UNITY_PARAM_INTEL, eventData.IntelCollected);
		parameters.Add(UNITY_PARAM_SCORE, eventData.Score);
		parameters.Add(UNITY_PARAM_DISTANCE, eventData.SurvivedDistance);
		parameters.Add(UNITY_PARAM_KILLED_BY, eventData.KilledBy.ToString());
		parameters.Add(UNITY_PARAM_MODE, eventData.GameMode.ToString());
		parameters.Add(UNITY_PARAM_REVIVE, eventData.ReviveUsed);
		parameters.Add(UNITY_PARAM_BOOST, eventData.BoostEnabled);
		parameters.Add(UNITY_PARAM_GAME_COUNT, eventData.GamesPlayed);
		parameters.Add(UNITY_PARAM_LEVEL, eventData.Level.ToString());
		parameters.Add(UNITY_PARAM_CHECKPOINT_INDEX, eventData.CheckpointIndex.ToString());
		parameters.Add(UNITY_PARAM_CHECKPOINTS_PASSED, eventData.CheckpointsPassed);
			
		Analytics.CustomEvent(eventName, parameters);
	}
	
	#endregion
}

/// <summary>
/// Snapshot of one run shared by reference with all three senders. CreateEvent may rewrite
/// EventType after filling it, and the senders only read it.
/// </summary>
public class AnalyticsEventData
{
	public AnalyticsEventType EventType { get; set; }
	public float SurvivedTime { get; set; }
	public float SurvivedTimeMinutes { get; set; }
	public int IntelCollected { get; set; }
	public int Score { get; set; }
	public int SurvivedDistance { get; set; }
	public EnemyManager.EnemyType KilledBy { get; set; }
	public GameManager.GameMode GameMode { get; set; }
	public bool ReviveUsed { get; set; }
	public bool BoostEnabled { get; set; }
	public int GamesPlayed { get; set; }
	public Level Level { get; set; }
	public int CheckpointIndex { get; set; }
	public int CheckpointsPassed { get; set; }
}
