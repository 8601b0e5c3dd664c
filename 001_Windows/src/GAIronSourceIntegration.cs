/*
 * ListenForImpressions ignores its callback because the method body is empty.
 */
using System;
using GameAnalyticsSDK;


public class GAIronSourceIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
