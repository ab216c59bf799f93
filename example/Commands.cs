// The start's commands: each is one press of a game button, or one call that the missing gameplay
// would make, followed by one frame; each answers with the status line read off the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static state carries over between calls, and skinPreviewed links the skin, press and Status
/// paths. Launch must run before Run or Status, because both read the singletons and screens of the
/// scene that Launch builds.
/// </summary>
public static class Commands
{
    /// <summary>
    /// The default case returns this together with the status. Every unknown word reaches it, and
    /// so does every command whose guard fails, such as "wait" with no number or "press" before any
    /// "skin".
    /// </summary>
    public const string Usage = "commands: play | endless | wait S | end | pause | resume | resume-slow S | restart | menu | booster | "
        + "skin TYPE | press | rider TYPE | visual | post | background | film | achieve TYPE | scores | login | level N | "
        + "collection N | back | map LEVEL | select LEVEL | streak TEXT | taunt | quit";

    /// <summary>
    /// The skin command sets this and Launch clears it. Until it is set, "press" is refused and
    /// Status leaves out the skin page.
    /// </summary>
    static bool skinPreviewed;

    /// <summary>Saved data lives in prefsPath; the scene is built and its first frame run.</summary>
    public static string Launch(string prefsPath)
    {
        PlayerLoop.Reset();
        skinPreviewed = false;
        // The path is set before the scene loads, so anything read from PlayerPrefs while the
        // scene is built comes from prefsPath.
        PlayerPrefs.FilePath = prefsPath;
        PlayerLoop.LoadScene(GameScene.Name, GameScene.Build);
        // One frame runs before the first status is read, so the report shows the scene after that
        // frame and not straight after construction.
        PlayerLoop.Frame();
        return Status();
    }

    public static string Run(string line)
    {
        // The split yields at most two parts: the command word and the rest of the line as one
        // argument. For example, "streak Double Kill" gives arg "Double Kill".
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame and only reports the status.
        if (words.Length == 0) return Status();
        // With no argument, arg is null, so the TryParse guards below fail and the command falls
        // through to default.
        string arg = words.Length > 1 ? words[1] : null;
        var game = GameManager.Instance;
        string note = null;
        // The wait and resume-slow guards share this variable, and each assigns it before reading
        // it.
        float seconds;
        // When a case's when guard fails, control drops through to default, which returns the
        // usage text without running a frame, so a refused command changes nothing.
        switch (words[0])
        {
            // The when guard covers both words, so they act only while the intro or menu screen is
            // visible.
            case "play" or "endless" when ScreenManager.GetScreen<IntroScreen>().IsVisible || ScreenManager.GetScreen<MenuScreen>().IsVisible:
                // The play button hides the screen it stands on and starts the run.
                foreach (var screen in new UIScreen[] { ScreenManager.GetScreen<IntroScreen>(), ScreenManager.GetScreen<MenuScreen>() })
                    if (screen.IsVisible) screen.Hide();
                game.StartGame(words[0] == "play" ? GameManager.GameMode.STORY : GameManager.GameMode.ENDLESS);
                break;
            // The invariant culture makes "0.5" parse the same way on any locale, and zero is
            // accepted. This case runs the loop for that span instead of one frame, and it returns
            // before the shared frame below.
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0:
                PlayerLoop.Run(seconds);
                return Status();
            // This is refused outside a run, so the player is stopped only while the game state is
            // GAME.
            case "end" when game.state == GameManager.GameState.GAME:
                // A lost tank stops, and the run ends.
                game.Player.DisableFunctions(true);
                game.EndGame();
                break;
            case "pause": game.Pause(); break;
            case "resume": game.Resume(); break;
            // Unlike wait, this rejects zero, so the delay must be positive.
            case "resume-slow" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds > 0:
                game.DelayedResume(seconds);
                break;
            case "restart": game.RestartGame(); break;
            case "menu": game.BackToMenu(); break;
            case "booster":
                // The booster button shows only once the booster is unlocked.
                if (game.IsBoosterUnlocked) game.ActivateBooster();
                else note = "booster locked: " + GlobalSettings.BoosterUnlockIntel + " lifetime intel needed";
                break;
            // The customization screen is opened if it is hidden, then the selector whose rider
            // type matches is pressed. GameScene builds one selector for each TankRider.Type.
            case "skin" when Enum.TryParse(arg, out TankRider.Type rider):
                var customization = ScreenManager.GetScreen<CustomizationScreen>();
                if (!customization.IsVisible) customization.Show();
                customization.selectors.First(s => s.TankRiderType == rider).OnButton_Select();
                skinPreviewed = true;
                break;
            // This needs an earlier "skin" and the screen still open, so the info page being
            // pressed is one a command has set.
            case "press" when skinPreviewed && ScreenManager.GetScreen<CustomizationScreen>().IsVisible:
                ScreenManager.GetScreen<CustomizationScreen>().infoPage.OnButton_Press();
                break;
            case "rider" when Enum.TryParse(arg, out TankRider.Type rider):
                game.ChangeTankRider(rider);
                break;
            case "visual": game.ChangeVisualQuality(); break;
            case "post": game.ChangePostProcessQuality(); break;
            case "background": game.ChangeBackgroundQuality(); break;
            case "film": game.ChangeFilmEffect(); break;
            // The note reports whatever Checkachievement returns for that type.
            case "achieve" when Enum.TryParse(arg, out Achievements.AchievementType type):
                note = "unlocked: " + Achievements.Instance.Checkachievement(type);
                break;
            case "scores": ScreenManager.ShowScreen<ScoresScreen>(); break;
            case "login" when ScreenManager.GetScreen<ScoresScreen>().IsVisible:
                ScreenManager.GetScreen<ScoresScreen>().OnButton_Facebook();
                break;
            // Enum.IsDefined limits the number to a Level, that is 0, 1 or 2. For "level 1", both
            // the shown level and the bottom tab take index 1, Swamp, which matches GameScene
            // building its tabs in Level order.
            case "level" when ScreenManager.GetScreen<ScoresScreen>().IsVisible && int.TryParse(arg, out int level) && Enum.IsDefined(typeof(Level), level):
                ScreenManager.GetScreen<ScoresScreen>().SetLevel(level);
                ScreenManager.GetScreen<ScoresScreen>().SetBottomTab(level);
                break;
            // Collections follow the same pattern: 0 is Public and 1 is Social, and that number is
            // also the index of the top tab.
            case "collection" when ScreenManager.GetScreen<ScoresScreen>().IsVisible && int.TryParse(arg, out int collection) && Enum.IsDefined(typeof(LeaderboardCollection), collection):
                ScreenManager.GetScreen<ScoresScreen>().SetCollection(collection);
                ScreenManager.GetScreen<ScoresScreen>().SetTopTab(collection);
                break;
            case "back": ScreenManager.Instance.Back(); break;
            // Enum.TryParse also accepts numbers, so IsDefined is needed as well. For example,
            // "map 1" becomes Swamp, while "map 5" parses but is not defined and falls to default.
            // Unlike select, this works whether or not the menu is shown.
            case "map" when Enum.TryParse(arg, out Level mapLevel) && Enum.IsDefined(mapLevel):
                ScreenManager.GetScreen<MenuScreen>().GetComponentInChildren<SimplifiedMapPanel>().Refresh(mapLevel);
                note = Map();
                break;
            // This needs the menu on screen, and the note then reports the map panel as the
            // selection left it.
            case "select" when ScreenManager.GetScreen<MenuScreen>().IsVisible && Enum.TryParse(arg, out Level selected) && Enum.IsDefined(selected):
                ScreenManager.GetScreen<MenuScreen>().SelectLevel(selected);
                note = Map();
                break;
            // Because arg keeps its inner spaces, the whole remainder of the line is shown as the
            // streak text.
            case "streak" when arg != null && ScreenManager.GetScreen<StreakScreen>().IsVisible:
                ScreenManager.GetScreen<StreakScreen>().DisplayStreak(arg);
                break;
            case "taunt" when ScreenManager.GetScreen<SpeechBubblesScreen>().IsVisible:
                ScreenManager.GetScreen<SpeechBubblesScreen>().DisplayBubble(game.Player.transform);
                break;
            case "quit": game.QuitGame(); break;
            // Unknown words and failed guards end here, returning usage plus status with no frame
            // run.
            default:
                return Usage + "\n" + Status();
        }
        // One frame runs after each accepted command so that per-frame code can react before
        // Status reads the result. For example, BackgroundPopupScreen's Update hides a popup whose
        // time has passed.
        PlayerLoop.Frame();
        // When a note is set, it comes before the status on its own line.
        return (note == null ? "" : note + "\n") + Status();
    }

    /// <summary>The menu's map panel: its checkpoints' states and its roads' progress.</summary>
    static string Map()
    {
        // This is the same panel that the map and select commands act on.
        var map = ScreenManager.GetScreen<MenuScreen>().GetComponentInChildren<SimplifiedMapPanel>();
        // A checkpoint reads "unlocked" if that object is active, otherwise "current" if that one
        // is, and otherwise "locked", without checking lockedState. Roads follow all the
        // checkpoints, for example "map 0:unlocked 1:current 2:locked road0:1.00 road1:0.25", with
        // fill shown to two decimals in the invariant culture.
        return "map " + string.Join(" ", map.GetComponentsInChildren<MapCheckpoint>().Select(c =>
                c.CheckpointIndex + (c.unlockedState.activeSelf ? ":unlocked" : c.currentState.activeSelf ? ":current" : ":locked"))
            .Concat(map.GetComponentsInChildren<MapRoad>().Select(r => "road" + r.CheckpointIndex + ":" + r.fill.fillAmount.ToString("0.00", CultureInfo.InvariantCulture))));
    }

    /// <summary>
    /// This reads the Text on each component's own object and joins the texts with "|".
    /// </summary>
    static string Texts(IEnumerable<Component> shown) => string.Join("|", shown.Select(c => c.GetComponent<Text>().text));

    /// <summary>
    /// Builds the one-line status from space-separated key=value parts, where the quoted parts hold
    /// free text. A fixed set of parts comes first, and the booster, power-up, skin-page and
    /// leaderboard parts are added only when they apply.
    /// </summary>
    public static string Status()
    {
        // Once the game has quit, nothing in the scene is read.
        if (PlayerLoop.HasQuit) return "quit";
        var game = GameManager.Instance;
        var data = PlayerData.Instance;
        // The current level is also used below as the index into TopDistance.
        var level = LevelManager.CurrentLevel;
        var parts = new List<string>
        {
            "state=" + game.state, "mode=" + game.Mode, "level=" + level,
            "screens=" + string.Join(",", ScreenManager.Instance.screens.Where(s => s.IsVisible).Select(s => s.name)),
            "distance=" + PlayerData.currentDistance, "traveled=" + PlayerData.currentTraveledDistance,
            "checkpoint=" + data.CurrentLevelCheckpointIndex, "intel=" + PlayerData.intelCollected,
            "unspent=" + data.Intel, "lifetime=" + PlayerData.TotalStatistics.intelCollected,
            "hp=" + game.Player.HP, "rider=" + game.Player.rider,
            "top=" + data.TopDistance[level], "games=" + PlayerData.TotalStatistics.gamesPlayed,
            "levels=" + string.Join(",", data.LevelUnlockStates.Select(l => l.Key + ":" + l.Value)),
            "popup=\"" + ScreenManager.GetScreen<BackgroundPopupScreen>().text.text?.Replace("\n", " ") + "\"",
            "streaks=\"" + Texts(ScreenManager.GetScreen<StreakScreen>().transform.parent.GetComponentsInChildren<StreakElement>()) + "\"",
            "bubbles=\"" + Texts(ScreenManager.GetScreen<SpeechBubblesScreen>().GetComponentsInChildren<Text>()) + "\"",
            "res=" + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height,
            "settings=" + game.settings.SerializeData(),
            "camera=" + string.Join(",", new[] { CameraScript.Instance.postProcessing, CameraScript.Instance.filmEffect }.Where(e => e.activeSelf).Select(e => e.name)),
            "layers=" + UnityEngine.Object.FindObjectOfType<BackgroundGenerator>().layers.Count(l => l.activeSelf),
            "launches=" + PlayerPrefs.GetInt("TimesLaunched"),
        };
        // The booster and powerups parts appear only while something is active, so their absence
        // means nothing is active.
        if (game.IsBoosterActive) parts.Add("booster=" + game.BoosterTimer);
        if (PowerUpsManager.Instance.Active.Count > 0)
            parts.Add("powerups=" + string.Join(",", PowerUpsManager.Instance.Active.Select(p => p.Key + ":" + p.Value)));
        var customization = ScreenManager.GetScreen<CustomizationScreen>();
        // The skin part is added only after a "skin" command and only while the screen is visible.
        if (customization.IsVisible && skinPreviewed)
        {
            // The state word follows which container is active: locked if the unlock container is
            // active, otherwise selected if the selected container is, and otherwise unlocked.
            var page = customization.infoPage;
            parts.Add("skin=\"" + page.nameText.text + "\" price=" + page.priceText.text
                + (page.unlockContainer.activeSelf ? " locked" : page.selectedContainer.activeSelf ? " selected" : " unlocked"));
        }
        var scores = ScreenManager.GetScreen<ScoresScreen>();
        if (scores.IsVisible)
        {
            // These names match the state objects that GameScene creates under the scores screen.
            // Each active one is listed by name ahead of the rows.
            var shown = new[] { "waitingSpinner", "facebookButton", "UnableToConnectParent", "NoScoresParent" }
                .Where(n => scores.transform.GetComponentsInChildren<Transform>().Any(t => t.name == n && t.gameObject.activeSelf));
            // Each row reads as "rank.name:score", with a "*" on the local user's row, for example
            // "3.name:120*".
            var rows = scores.GetComponentsInChildren<LeaderboardsElement>().Select(r =>
                r.rankText.text + "." + r.nameText.text + ":" + r.scoreText.text + (r.localUserHighlight.activeSelf ? "*" : ""));
            parts.Add("leaderboard=" + string.Join(",", shown.Concat(rows)));
        }
        return string.Join(" ", parts);
    }
}
