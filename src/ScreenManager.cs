using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// ScreenManager is a singleton that is used to
/// store and manage all of the game's screens.
/// </summary>
public class ScreenManager : Singleton<ScreenManager>
{
	/// <summary>
	/// Contains all of the screens [non-dynamic]. This is to be set through the UI
	/// Inspector panel.
	/// </summary>
	public UIScreen[] screens;

	/// <summary>
	/// Used to reference screens during run-time. The first element of the UIScreen
	/// pair is the name of the screen and the second is the actual UIScreen object.
	/// </summary>
	public Dictionary<string, UIScreen> screenDictionary;

	/// <summary>
	/// The startup screen index.
	/// </summary>
	public int startUpScreenIndex;

	/// <summary>
	/// The list of active screens. We maintain an ordered list of screens
	/// to support basic Back button functionality.
	/// </summary>
	private List<UIScreen> activeScreens;

	/// <summary>
	/// Initialize the list of screens.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();
		activeScreens = new List<UIScreen>();
		Initialize(screens);
	}

	/// <summary>
	/// Top of the stack, or null when no non-HUD screen is shown.
	/// </summary>
	public UIScreen CurrentScreen 
	{
		get {
			if (activeScreens.Count > 0)
				return activeScreens.Last();
			else
				return null;
		}
	}

	/// <summary>
	/// Treat the current screen operation as Back. The expected use
	/// is for Back hardware button support on Android.
	/// </summary>
	public void Back ()
	{
		// Make sure we have at least one screen
		if (activeScreens.Count > 0)
		{
			// Screens that ignore the back button are skipped, so Back reaches the topmost screen
			// that handles it.
			var screen = activeScreens.LastOrDefault(s => !s.ignoreBackButton);

			if (screen != null)
			
				// Invoke Back on the current screen
				screen.Back ();
		}
	}

	/// <summary>
	/// Initialize the specified screenList.
	/// </summary>
	/// <param name="screenList">Screen list.</param>
	private void Initialize(UIScreen[] screenList)
	{
		// Initialize our dictionary
		screenDictionary = new Dictionary<string, UIScreen>();
		
		// Create a dictionary of screens for easy retrieval by name
		foreach (UIScreen screen in screenList)
		{
			// Screen names must be unique; a duplicate GameObject name throws here and stops
			// initialization.
			screenDictionary.Add(screen.name, screen);
			
			// Hide all the screens
			screen.Kill();
		}
	}

	/// <summary>
	///	Get a screen from the <see cref="ScreenManager"/> by name.
	/// </summary>
	[System.Obsolete("Unless you really need to, use GetScreen<T> instead.")]
	public UIScreen GetScreen(string name)
	{
		// Find the referenced screen
		return screenDictionary[name];
	}

	/// <summary>
	/// Get a screen that is already stored in the ScreenManager by class type.
	/// </summary>
	public static T GetScreen<T>() where T : UIScreen
	{
		// Returns the first screen in the inspector array of type T; a subclass of T can also
		// match.
		var screen = Singleton<ScreenManager>.Instance.screens.FirstOrDefault(s => s is T);
		// If no screen matches, this yields null.
		return (T)screen;
	}

	/// <summary>
	/// Hide the screen by name.
	/// </summary>
	[System.Obsolete("Unless you really need to, use HideScreen<T> instead.")]
	private void HideScreen(string name)
	{
		UIScreen screen = GetScreen(name);
		screen.Hide();
	}

	/// <summary>
	/// Hide a screen stored in ScreenManager by class type.
	/// </summary>
	public static void HideScreen<T>() where T : UIScreen
	{
		UIScreen screen = GetScreen<T>();
		screen.Hide();
	}

	/// <summary>
	/// Removes a screen from the screen stack. This method should
	/// be called by the UIScreen Hide method.
	/// </summary>
	public static void PopScreen(UIScreen screen)
	{
		// Pop the screen off our stack if it's not a HUD screen
		if (Singleton<ScreenManager>.Instance.activeScreens.Count > 0
			&& Singleton<ScreenManager>.Instance.activeScreens.Contains(screen)
			&& screen.ScreenType != UIScreen.Type.HUD)
		{
			// HUD screens are never pushed, so they are never removed here either.
			Singleton<ScreenManager>.Instance.activeScreens.Remove(screen);
		}
	}

	/// <summary>
	/// Show the screen by name.
	/// </summary>
	[System.Obsolete("Unless you really need to, use ShowScreen<T> instead.")]
	public void ShowScreen(string name)
	{
		UIScreen screen = GetScreen(name);
		screen.Show();
	}

	/// <summary>
	/// Show a screen stored in ScreenManager by class type.
	/// </summary>
	public static void ShowScreen<T>() where T : UIScreen
	{
		UIScreen screen = GetScreen<T>();
		screen.Show();
	}

	/// <summary>
	/// This method pushes the specified screen to the
	/// top of the screen stack. This method should be
	/// called by the UIScreen Show method.
	/// </summary>
	public static void PushScreen(UIScreen screen)
	{
		// Bail if we already have this screen
		if (Singleton<ScreenManager>.Instance.activeScreens.Contains(screen))
			return;

		// Push this screen into our stack if it's not a HUD screen
		if (screen.ScreenType != UIScreen.Type.HUD) {
			// A screen already on the stack keeps its place; showing it again does not move it to
			// the top.
			Singleton<ScreenManager>.Instance.activeScreens.Add (screen);
		}
	}
}
