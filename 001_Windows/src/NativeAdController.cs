/*
 * Decides on Awake whether to load a native ad, based on its config flags and a random roll. It
 * also makes the latest awakened instance the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeAdController : MonoBehaviour
{
    [Foldout("Configs", true)]
    public bool showOnStart;
    public bool dontShowOnFirstRun;
    public bool showWithRandomity;
    [Range(0f, 1f)]
    public float randomity;

    [Foldout("Refrences", true)]
    public GameObject root;
    public Button installButton;
    public RawImage banner;
    public Text btnText;
    public Text title;
    public Text description;

    /// <summary>
    /// Static, so only the first Awake in the process counts as the first run, across all scenes
    /// and instances.
    /// </summary>
    static bool isFirstRun = true;

    public static NativeAdController Instance;

    private void Awake()
    {
        Instance = this;
        if (isFirstRun)
        {
            isFirstRun = false;
            if (dontShowOnFirstRun)
                return;
        }
        if (showOnStart)
        {
            if (showWithRandomity)
            {
                // Loads when the roll is greater than randomity, so a higher randomity means fewer
                // ads. With randomity 0.3, about 70% of starts load.
                if (randomity < Random.value)
                {
                    LoadAd();
                }
            }
            else
            {
                LoadAd();
            }
        }
    }

    public void LoadAd()
    {
    }

    public void OnAdClick()
    {
    }

    
}
