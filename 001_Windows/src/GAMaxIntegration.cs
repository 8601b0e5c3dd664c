/*
 * ListenForImpressions does nothing, and the given callback is never called.
 */
using System;
using GameAnalyticsSDK;

public class GAMaxIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
