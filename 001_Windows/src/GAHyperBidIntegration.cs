/*
 * A MonoBehaviour whose static ListenForImpressions is empty and never calls the callback.
 */
using System;
using UnityEngine;
using GameAnalyticsSDK;


public class GAHyperBidIntegration : MonoBehaviour
{
    public static void ListenForImpressions(Action<string> callback)
    {
    }
}
