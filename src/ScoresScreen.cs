using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Leaderboard screen: shows a sign-in prompt, a connection-failure message, an empty-scores
/// message or one row per score for the selected level and collection.
/// </summary>
public class ScoresScreen : UIScreen
{
	[SerializeField]
	private Sprite GameCenterIcon, PlayServicesIcon;

	public List<Image> SocialServicesImages = new List<Image>();

	[SerializeField]
	private LeaderboardsElement lbElementPrefab;

	[SerializeField]
	private GameObject lbContainer;

	[SerializeField]
	private GameObject waitingSpinner, facebookButton, UnableToConnectParent, NoScoresParent;

	[SerializeField]
	private GameObject ActiveTabHighlightPrefab;

	[SerializeField]
	private List<Transform> TopTabs, BottomTabs;

	private GameObject PreviousHighlightTop, PreviousHighlightBottom;

	private bool isLoadingLeaderboards;

	private Coroutine creatingLeaderboards;

	private LeaderboardCollection selectedCollection;

	private Level selectedLevel;

	private List<LeaderboardsElement> lbList;

	private bool waitingForScores;

	bool showLogin = true;

	/// <summary>
	/// Setup the panel 
	/// </summary>
	void Awake()
	{
		// Subscribe to scores-recieved updates
		SocialManager.Initialized -= OnSocialInitialized;
		// Removing before adding keeps a second Awake from subscribing the handler twice.
		SocialManager.Initialized += OnSocialInitialized;
		SocialManager.InitializationFailed -= OnSocialInitializationFailed;
		SocialManager.InitializationFailed += OnSocialInitializationFailed;

		// Load up the global collection, and the current level
		selectedCollection = LeaderboardCollection.Public;
		selectedLevel = LevelManager.CurrentLevel;

		// Select the global and current level tabs
		SetTopTab(0);
		// Assumes the bottom tabs are ordered by Level value, so the enum value doubles as the tab
		// index.
		SetBottomTab((int)LevelManager.CurrentLevel);

		// Being a SubScreen rather than HUD means Show and Hide push and pop it on the
		// ScreenManager stack.
		ScreenType = Type.SubScreen;

		foreach (var i in SocialServicesImages)
		{
			i.sprite = PlayServicesIcon;
		}
	}

	/// <summary>
	/// When destroyed, unsubscribe from scores-recieved updates 
	/// </summary>
	void OnDestroy()
	{
		SocialManager.Initialized -= OnSocialInitialized;
		SocialManager.InitializationFailed -= OnSocialInitializationFailed;
		SocialManager.ScoresRecieved -= OnScoresRecieved;
	}

	public override void Show()
	{
		// Reset on every Show so the first failure after opening offers the login button instead
		// of the error message.
		showLogin = true;
		// Early check to see if we've been authenticated
		PersistentSingleton<SocialManager>.Instance.AuthCheck();

		// Hide the spinner to start
		waitingSpinner.SetActive(false);

		// Show/hide the login button based on whether we're authenticated
		facebookButton.SetActive(!Social.localUser.authenticated);

		// Show the panel 
		base.Show();

		// Refresh the leaderboards
		RefreshLeaderboards();
	}

	public override void Hide()
	{
		base.Hide();
	}

	private void HideMessages()
	{
		waitingSpinner.SetActive(false);
		facebookButton.SetActive(false);
		UnableToConnectParent.SetActive(false);
		NoScoresParent.SetActive(false);
	}

	/// <summary>
	/// Try to load up the leaderboards 
	/// </summary>
	private void RefreshLeaderboards()
	{
		// Start up the LB container 
		lbContainer.SetActive (true);

		// A list still waiting on avatars for the previous selection stops here, so none of its
		// rows reach the fresh list and the new selection's scores are not dropped.
		if (creatingLeaderboards != null)
			StopCoroutine(creatingLeaderboards);
		isLoadingLeaderboards = false;

		// Clear the lb list 
		ClearLeaderboards();

		// If we're already authenticated, go ahead and TryGetScores()
		if (Social.localUser.authenticated)
			TryGetScores();
		
		// Otherwise, straight to the fail 
		else 
			OnSocialInitializationFailed();
	}

	/// <summary>
	/// Clear the leaderboards
	/// </summary>
	private void ClearLeaderboards()
	{
		// Destroy prefabs 
		if (lbList != null)
		{
			foreach (var lb in lbList)
			{
				Destroy(lb.gameObject);
			}
		}

		// Set a fresh list 
		lbList = new List<LeaderboardsElement>();
	}

	/// <summary>
	/// Load up the leaderboards 
	/// </summary>
	IEnumerator CreateLeaderboards()
	{
		// A second coroutine started while one is still waiting on avatars would clear and rebuild
		// the same list, so later calls are dropped.
		if (isLoadingLeaderboards)
			yield break;


		// Show the revelant thing
		HideMessages ();
		isLoadingLeaderboards = true;
		waitingSpinner.SetActive(true);

		// Start up the LB container 
		lbContainer.SetActive (true);

		// Grab the latest scores 
		IScore[] scores = PersistentSingleton<SocialManager>.Instance.LeaderboardData;

		// Clear the lb list 
		ClearLeaderboards();

		// This value is only used when scores exist, and the loop resets it to 20 seconds per
		// entry before use.
		float timeout = 5f;


		// Early failsafe for still-disconnected users, or connecting users whose callback was too late 
		if (PersistentSingleton<PlayerData>.Instance.SocialStatus != SocialStatus.LoggedIn)
		{
			// Stop spinning, show a message 
			HideMessages();
			UnableToConnectParent.SetActive(true);
			isLoadingLeaderboards = false;
			yield break;
		}

		// Early failsafe for no scores 
		if (scores.Length == 0)
		{
			// Stop spinning, show a message 
			HideMessages();
			NoScoresParent.SetActive(true);
			isLoadingLeaderboards = false;
			yield break;
		}

		// Make LB images that take us off the server and replace the prefab, and add them to the list 
		for (int i=0; i<scores.Length; i++)
		{
			// Each entry gets its own 20 second budget, so ten entries with missing images can
			// stall the list for about 200 seconds.
			timeout = 20f;

			// Skip this entry if we don't have its profile 
			GooglePlayGames.PlayGamesUserProfile profile;

			if (PersistentSingleton<SocialManager>.Instance.UserProfiles.ContainsKey(scores[i].userID))
			{
				profile = PersistentSingleton<SocialManager>.Instance.UserProfiles[scores[i].userID] as GooglePlayGames.PlayGamesUserProfile;
			}
			else
			{
				// Scores without a cached profile are left out entirely, so the list can have rank
				// gaps.
				continue;
			}

			// Keep waiting for our image to load up before starting the next leaderboard entry
			while (profile.image == null)
			{
				timeout -= Time.deltaTime;
				if (timeout <= 0f)
					break;

				// Yielding one frame lets the profile image load; on timeout the entry is still
				// created, with a null image.
				yield return null;
			}

			// Initialize the entry 
			// NOTE:  Don't forget the RANK, its important to keep track of where you placed ON the server, as well as to get people in order irrelevant 
			//			of who was called back for by the Unity authentication delegate 
			LeaderboardsElement lbElement = Instantiate(lbElementPrefab, lbContainer.transform, false);
			// The rank comes from the server, not the loop index, because skipped profiles would
			// otherwise shift everyone's position.
			lbElement.Set(scores[i].rank, profile.userName, (int)scores[i].value, profile.image, scores[i].userID == Social.Active.localUser.id);

			Debug.Log ("User " + profile.userName + ": " + scores[i].formattedValue + " " + scores[i].value);

			// Add it to our list 
			lbList.Add(lbElement);
		}

		HideMessages ();
		isLoadingLeaderboards = false;
	}

	/// <summary>
	/// Button callback: facebookButton
	/// </summary>
	public void OnButton_Facebook()
	{
		PersistentSingleton<SocialManager>.Instance.LogIn();
	}

	/// <summary>
	/// Button callback: SocialLeaderboards
	/// </summary>
	public void OnButton_SocialLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// Wait a certain amount of time before refreshing
	/// </summary>
	IEnumerator DelayRefresh(float seconds)
	{
		// Show the spinner object 
		HideMessages();
		waitingSpinner.SetActive (true);

		// Wait these seconds
		yield return new WaitForSecondsRealtime(seconds);

		// Hide the spinner
		waitingSpinner.SetActive(false);

		// Go ahead and refresh the leaderboards 
		RefreshLeaderboards();
	}

	/// <summary>
	/// Event handler -- authentication was completed 
	/// </summary>
	private void OnSocialInitialized ()
	{
		// We allow about a 2 second buffer for the server to catch up 
		StartCoroutine(DelayRefresh(2f));


		// Set after the refresh is scheduled, so a failure later in this session shows the error
		// message rather than the login button.
		showLogin = false;
	}

	/// <summary>
	/// Event handler - authentication has failed 
	/// </summary>
	private void OnSocialInitializationFailed()
	{
		HideMessages ();

		// The first failure after Show offers login; any later failure shows the unable-to-connect
		// message.
		UnableToConnectParent.SetActive(!showLogin);
		facebookButton.SetActive(showLogin);

		showLogin = false;
	}

	/// <summary>
	/// Request the scores from the server
	/// </summary>
	private void TryGetScores()
	{
		// Only one at a time, per the rules 
		if (waitingForScores)
			return;
		
		// Show the spinner 
		waitingForScores = true;
		HideMessages();
		waitingSpinner.SetActive (true);

		// Subscribe to the scores returning callback - BEFORE we request them, because the game may not be able to go online until we fully authenticate 
		SocialManager.ScoresRecieved -= OnScoresRecieved;
		// Removed first so repeated requests never stack handlers and rebuild the list more than
		// once per reply.
		SocialManager.ScoresRecieved += OnScoresRecieved;
		PersistentSingleton<SocialManager>.Instance.GetScores(selectedLevel, selectedCollection);
	}

	private void OnScoresRecieved()
	{
		// Destroy & refresh the leaderboards
		creatingLeaderboards = StartCoroutine(CreateLeaderboards());

		// Unsubscribe 
		SocialManager.ScoresRecieved -= OnScoresRecieved;
		// Cleared here, so tab and level changes are blocked only until the reply arrives, not
		// until the rows are built.
		waitingForScores = false;
	}

	/// <summary>
	/// Used by buttons
	/// </summary>
	public void SetLevel(int level)
	{
		// Only one reload at a time, per the rules 
		if (waitingForScores)
			return;

		// Update the selected level, and request a leaderboard reload
		selectedLevel = (Level)level;
		RefreshLeaderboards();
	}

	/// <summary>
	/// Used by buttons
	/// </summary>
	public void SetCollection(int collection)
	{
		// Only one reload at a time, per the rules 
		if (waitingForScores)
			return; 

		// Update the selected collection, and request a leaderboard reload
		selectedCollection = (LeaderboardCollection)collection;
		RefreshLeaderboards();
	}

	/// <summary>
	/// Tab highlights move only when no score request is pending, matching SetLevel and
	/// SetCollection.
	/// </summary>
	public void SetTopTab(int index)
	{
		// Only one reload at a time, per the rules 
		if (waitingForScores)
			return;

		// Delete the last highlight...
		Destroy (PreviousHighlightTop);

		// Make a new highlight
		GameObject newHighlight = Instantiate(ActiveTabHighlightPrefab, TopTabs [index]);

		// Store it so we can delete it later
		PreviousHighlightTop = newHighlight;
	}

	public void SetBottomTab(int index)
	{
		// Only one reload at a time, per the rules 
		if (waitingForScores)
			return;

		// Delete the last highlight...
		Destroy (PreviousHighlightBottom);

		// Make a new highlight
		GameObject newHighlight = Instantiate(ActiveTabHighlightPrefab, BottomTabs [index]);

		// Store it so we can delete it later
		PreviousHighlightBottom = newHighlight;
	}
}
