// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): keeps the events it is sent, in order.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static bool Initialized { get; private set; }
        public static readonly List<string> Events = new List<string>();

        public static void Initialize() => Initialized = true;
        /// <summary>
        /// Events are only appended to Events as text; nothing reaches the analytics service.
        /// </summary>
        public static void NewDesignEvent(string eventName) => Events.Add("design " + eventName);
        public static void NewDesignEvent(string eventName, float eventValue) => Events.Add("design " + eventName + "=" + eventValue);

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score) =>
            Events.Add("progression " + status + ":" + progression01 + ":" + progression02 + " score=" + score);
    }
}
