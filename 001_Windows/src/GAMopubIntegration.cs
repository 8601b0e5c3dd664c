/*
 * ListenForImpressions is empty, so registering a callback has no effect.
 */
using System;
using GameAnalyticsSDK;


public class GAMopubIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
