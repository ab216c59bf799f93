// Stand-ins for Unity's modules that the game's scripts call: UI (Text, Image, RawImage), scene
// management, the social platform API, Unity Analytics (keeps what it is sent) and Unity Ads
// (a plain ad service stand-in: it shows nothing and reports that no ad was shown).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public float fillAmount = 1f;
    }

    public class RawImage : Behaviour
    {
        public Texture2D texture;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>A load happens at the start of the next frame: what is not kept by DontDestroyOnLoad is destroyed and the scene is built again.</summary>
    public static class SceneManager
    {
        internal static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) => PlayerLoop.pendingScene = name;
        public static void LoadSceneAsync(string name) => PlayerLoop.pendingScene = name;

        internal static void Loaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        internal static void Reset() => sceneLoaded = null;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        int rank { get; }
        long value { get; }
        string formattedValue { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>What was sent, in order.</summary>
        public static readonly List<(string name, IDictionary<string, object> parameters)> Sent = new List<(string, IDictionary<string, object>)>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) => Sent.Add((customEventName, eventData));
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum PlacementState { Ready, NotAvailable, Disabled, Waiting, NoFill }

    public static class Advertisement
    {
        public static PlacementState GetPlacementState(string placementId) => PlacementState.NotAvailable;

        /// <summary>No ad is ever shown: the callback hears so once.</summary>
        public static void Show(string placementId, Action<ShowResult> resultCallback) => resultCallback(ShowResult.Failed);
    }
}
