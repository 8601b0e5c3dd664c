// Stand-in for the Adivery ads Unity SDK (namespace AdiveryUnity): rewarded ads load after
// PrepareRewardedAd, Show closes with a reward through the listeners' events (and loads the next
// ad of that placement); banners load, show and hide. Each step is logged to standard output.
using System;
using System.Collections.Generic;

namespace AdiveryUnity
{
    public static class Adivery
    {
        static string appId;
        static readonly HashSet<string> loaded = new HashSet<string>();
        static readonly List<AdiveryListener> listeners = new List<AdiveryListener>();

        internal static bool Configured => appId != null;

        public static void Configure(string _appId)
        {
            appId = _appId;
            Console.WriteLine($"Adivery: Configure {_appId}");
        }

        public static void AddListener(AdiveryListener listener)
        {
            listeners.Add(listener);
        }

        public static void PrepareRewardedAd(string placementId)
        {
            if (!Configured)
            {
                RaiseError(placementId, "Adivery is not configured");
                return;
            }

            // The ad counts as loaded at once and synchronously, whereas the real SDK fetches it
            // over the network and raises the load event later.
            loaded.Add(placementId);
            Console.WriteLine($"Adivery: rewarded ad {placementId} loaded");
            foreach (var l in listeners.ToArray())
                l.RaiseRewardedAdLoaded(placementId);
        }

        public static bool IsLoaded(string placementId)
        {
            return loaded.Contains(placementId);
        }

        public static void Show(string placementId)
        {
            if (!loaded.Remove(placementId))
            {
                RaiseError(placementId, "ad is not loaded");
                return;
            }

            Console.WriteLine($"Adivery: rewarded ad {placementId} shown and closed, rewarded");
            // Nothing is displayed and the reward is always granted at once, whereas the real SDK
            // shows the ad to the player and reports the close only after it ends.
            var reward = new AdiveryReward(placementId, true);
            foreach (var l in listeners.ToArray())
                l.RaiseRewardedAdClosed(reward);

            PrepareRewardedAd(placementId);
        }

        static void RaiseError(string placementId, string reason)
        {
            Console.WriteLine($"Adivery: error {placementId}: {reason}");
            var error = new AdiveryError();
            foreach (var l in listeners.ToArray())
                l.RaiseError(error);
        }
    }

    public class AdiveryListener
    {
        public event EventHandler<string> OnRewardedAdLoaded;
        public event EventHandler<AdiveryReward> OnRewardedAdClosed;
        public event EventHandler<AdiveryError> OnError;

        internal void RaiseRewardedAdLoaded(string placementId) => OnRewardedAdLoaded?.Invoke(this, placementId);
        internal void RaiseRewardedAdClosed(AdiveryReward reward) => OnRewardedAdClosed?.Invoke(this, reward);
        internal void RaiseError(AdiveryError error) => OnError?.Invoke(this, error);
    }

    public class AdiveryReward
    {
        public string PlacementId { get; }
        public bool IsRewarded { get; }

        public AdiveryReward(string placementId, bool isRewarded)
        {
            PlacementId = placementId;
            IsRewarded = isRewarded;
        }
    }

    public class AdiveryError
    {
    }

    public class BannerAd
    {
        readonly string placementId;
        readonly int bannerType;
        readonly int bannerPosition;
        bool isLoaded;
        bool isShowing;

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerAd(string placementId, int bannerType, int bannerPosition)
        {
            this.placementId = placementId;
            this.bannerType = bannerType;
            this.bannerPosition = bannerPosition;
        }

        public void LoadAd()
        {
            if (!Adivery.Configured)
            {
                Console.WriteLine($"Adivery: banner {placementId} error: Adivery is not configured");
                return;
            }

            isLoaded = true;
            Console.WriteLine($"Adivery: banner {placementId} (type {bannerType}, position {bannerPosition}) loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!isLoaded || isShowing)
                return;
            // Only a flag and a log line change here; the real banner is drawn on screen.
            isShowing = true;
            Console.WriteLine($"Adivery: banner {placementId} shown");
        }

        public void Hide()
        {
            if (!isShowing)
                return;
            isShowing = false;
            Console.WriteLine($"Adivery: banner {placementId} hidden");
        }
    }
}
