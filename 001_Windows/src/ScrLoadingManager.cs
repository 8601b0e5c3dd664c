/*
 * Persistent loading overlay that survives scene loads, plays Open and Close animator triggers,
 * and runs an optional callback after a fixed delay scheduled through ScrTimerManager. On Start
 * with loadMain set, it sends the first run to the Story scene, flagged in DataManager, and later
 * runs to the main menu. Start also zeroes three reset counters and initializes GameAnalytics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Security.Cryptography;
using ZalsaZa.DataManager;
using GameAnalyticsSDK;

public class ScrLoadingManager : MonoBehaviour
{
    #region Singleton

    private static ScrLoadingManager _instance;

    /// <summary>
    /// Lookup order is the cached field, then any instance in the scene, then a clone of the
    /// Prefab/LoadingManager resource.
    /// </summary>
    public static ScrLoadingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScrLoadingManager>();
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load("Prefab/LoadingManager")
                    as GameObject).GetComponent<ScrLoadingManager>();
                }
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    #endregion

    public float delayClose = 0.5f;
    public float delayOpen = 0.5f;
    [Header(" -> Param")]
    public Animator loadingAni;

    public const string openTrigger = "Open";
    public const string closeTrigger = "Close";

    public bool loadMain;


    public BackAndroid backAndroid;

    private void Awake()
    {
        // Overwrites any previously cached instance with this one.
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (backAndroid != null)
        {
            backAndroid.InitTwoBack(Quit);
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Use this for initialization
    void Start()
    {
        // The zero delay defers the scene choice to the timer instead of running it inline.
        if(loadMain)
    ScrTimerManager.Instance.AddTimeUnScaleTime(0, () =>
    {
        // Missing key reads as 0, so Story loads once; after the flag becomes 1 the main menu
        // loads.
        if (DataManager.GetInt("ShowStory", 0) != 1)
        {
                SceneManager.LoadScene("Story");
                DataManager.SetInt("ShowStory", 1);
                Open(null);
        }
        else SceneManager.LoadScene(Helper.Data.mainMenuNameScene);
    });

        DataManager.SetInt("Reset_0", 0);
        DataManager.SetInt("Reset_1", 0);
        DataManager.SetInt("Reset_2", 0);

        GameAnalytics.Initialize();
    }

    public void Close(System.Action _endCall = null)
    {
        print(closeTrigger);
        loadingAni.SetTrigger(closeTrigger);
        // The callback fires after delayClose seconds; a null callback is skipped.
        ScrTimerManager.Instance.AddTimeUnScaleTime(delayClose, (() =>
        {
            if (_endCall != null)
                _endCall();
        }));
    }

    public void Open(System.Action _endCall)
    {
        loadingAni.SetTrigger(openTrigger);
        ScrTimerManager.Instance.AddTimeUnScaleTime(delayOpen, (() =>
        {
            if(_endCall!=null)
            _endCall();
        }));
    }

    void Quit()
    {
        Application.Quit();
    }
}
