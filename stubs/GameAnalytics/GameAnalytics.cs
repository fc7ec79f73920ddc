// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): each event is written to the log as one line.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2
    }

    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// The GameAnalytics SDK queues events and sends them to its service after initialization;
        /// this stub sends nothing and needs no initialization.
        /// </summary>
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design: " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design: " + eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log("GameAnalytics resource: " + flowType + " " + currency + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + itemType + " " + itemId);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics progression: " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics progression: " + progressionStatus + " " + progression01 + " score " + score);
        }
    }
}
