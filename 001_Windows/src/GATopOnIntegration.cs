/*
 * ListenForImpressions has no body statements, so its callback never runs.
 */
using System;
using GameAnalyticsSDK;


public class GATopOnIntegration
{
	public static void ListenForImpressions(Action<string> callback)
	{
	}
}
