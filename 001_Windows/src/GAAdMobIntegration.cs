/*
 * An empty class that declares no members and does no work.
 */
using GameAnalyticsSDK;


public class GAAdMobIntegration
{
}
