/*
 * Grants a fixed currency reward for watching a rewarded ad. Start configures the SDK, binds the
 * button, requests the ad and registers listeners. The button opens a confirmation prompt whose
 * accept callback shows the ad only if it has loaded, and the closed event grants the reward, logs
 * it to analytics and adds it through the currency manager.
 */
using AdiveryUnity;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;


public class RewardVideo : MonoBehaviour
{
    public string APP_ID = "YOUR_APP_ID";
    public string rewardedPlacement = "YOUR_REWARDED_PLACEMENT_ID";
    public Button playVideo;
    public ScrCurrencyManager.CurrencyNeeded reward;

    AdiveryListener listener;
    bool rewardAdded = false;

    public void Start()
    {
        Adivery.Configure(APP_ID);

        // Removing the existing runtime listeners first means a click calls only LoadAds.
        playVideo.onClick.RemoveAllListeners();
        playVideo.onClick.AddListener(LoadAds);

        print("Load ADs");

        Adivery.PrepareRewardedAd(rewardedPlacement);

        listener = new AdiveryListener();
        listener.OnError += OnError;
        listener.OnRewardedAdLoaded += OnRewardedLoaded;
        listener.OnRewardedAdClosed += OnRewardedClosed;
        Adivery.AddListener(listener);
    }

    void OnDestroy()
    {
        listener.OnError -= OnError;
        listener.OnRewardedAdLoaded -= OnRewardedLoaded;
        listener.OnRewardedAdClosed -= OnRewardedClosed;
    }


    public void LoadAds()
    {
        ScrMessageMiniController.Instance.ShowMessage("ویدیو میبنی؟", "میبینم", delegate ()
        {
            if (Adivery.IsLoaded(rewardedPlacement))
            {
                // The flag is reset before each show so that the next close can grant again.
                rewardAdded = false;
                Adivery.Show(rewardedPlacement);
            }
        });
    }

    public void OnRewardedLoaded(object caller, string placementId)
    {
        print("On reward");
    }

    public void OnRewardedClosed(object caller, AdiveryReward _reward)
    {
        print("Closed ADs");
        // Stops a repeated close event from granting the same reward twice.
        if (rewardAdded)
        {
            return;
        }

        if (_reward.IsRewarded)
        {
            rewardAdded = true;
            ScrCurrencyManager.CurrencyNeeded grantedReward = new ScrCurrencyManager.CurrencyNeeded();

            GameAnalytics.NewBusinessEvent("Ad : ", reward.count, "Id", _reward.PlacementId, "Ad");

            grantedReward.index = reward.index;
            grantedReward.count = reward.count;

            ScrCurrencyManager.Instance.AddCurrency(grantedReward.index, grantedReward.count);
        }
    }


    public void OnError(object caller, AdiveryError args)
    {
        print("Errror Load");
    }
}
