/*
 * ListenForImpressions takes a two-string callback, but its empty body never invokes it.
 */
using System;
using GameAnalyticsSDK;


public class GAAequusIntegration
{
    public static void ListenForImpressions(Action<string, string> callback)
    {
    }
}
