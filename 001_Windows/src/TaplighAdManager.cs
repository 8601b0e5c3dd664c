/*
 * Keeps a single ad manager reachable through Instance and holds the callbacks supplied by a
 * video-ad request. LoadVideo stores the ready, reward and error callbacks. VideoReady and
 * RewardReady log a message, then invoke the stored ready or reward callback if one is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class TaplighAdManager : MonoBehaviour
{
    private static TaplighAdManager instance;

    public static TaplighAdManager Instance
    {
        get
        {
            // Unity's bool test treats a destroyed object as missing, so a destroyed manager is
            // looked up again. If none exists in the scene, a new one is made on a fresh
            // GameObject.
            if (!instance)
            {
                instance = FindObjectOfType<TaplighAdManager>();
                if (!instance)
                {
                    instance = new GameObject("TaplighADManager").AddComponent<TaplighAdManager>();
                }
            }
            return instance;
        }
    }

    const string taplighToken = "YOUR_TAPLIGH_TOKEN";
    const string UnitId = "YOUR_TAPLIGH_UNIT_ID";
    const string nativeId = "YOUR_TAPLIGH_NATIVE_ID";

    private UnityAction videoLoaded;
    private UnityAction rewardAction;
    private UnityAction loadErrorAction;

    private UnityAction nativeAdError;

    void Awake()
    {
        // Overwrites any earlier instance, so the manager that woke most recently wins.
        instance = this;
    }

    public void LoadVideo(UnityAction videoReadyAction, UnityAction videoRewardAction, UnityAction loadErrorAction)
    {
        // Each call replaces the previous callbacks, so only the latest request's actions are
        // invoked.
        videoLoaded = videoReadyAction;
        rewardAction = videoRewardAction;
        this.loadErrorAction = loadErrorAction;

        Debug.Log("<Color=Green>Load Request....</Color>");
    }

    void VideoReady(string key1, string key2)
    {
        Debug.Log("<Color=Green>Video is Ready To play</Color>");
        if (videoLoaded != null)
            videoLoaded();
    }

    public void PlayVideo()
    {
    }

    void RewardReady(string str)
    {
        Debug.Log("<Color=Green>REWARD IS READY</Color>");
        if (rewardAction != null)
            rewardAction();
    }
}
