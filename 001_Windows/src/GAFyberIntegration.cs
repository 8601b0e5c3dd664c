/*
 * ListenForImpressions has an empty body, so the callback is never invoked.
 */
using System;
using GameAnalyticsSDK;


public class GAFyberIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
