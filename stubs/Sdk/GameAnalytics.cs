// Stand-in for the GameAnalytics Unity SDK (namespace GameAnalyticsSDK): logs each event to standard output.
using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Events are only printed; the real SDK sends them to GameAnalytics servers.
    /// </summary>
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Console.WriteLine("GameAnalytics: Initialize");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine($"GameAnalytics: design event {eventName} value {eventValue}");
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Console.WriteLine($"GameAnalytics: business event currency {currency} amount {amount} itemType {itemType} itemId {itemId} cartType {cartType}");
        }
    }
}
