// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): there is no ad service
// here. A loaded ad is ready until shown or destroyed; showing reports what the service would show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class RewardBasedVideoAd
    {
        private bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>
        /// Loads at once and raises OnAdLoaded before returning, ignoring both arguments; the real
        /// plugin loads over the network, reports later and can raise OnAdFailedToLoad, which this
        /// stub never raises.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>The user watches to the end: rewarded, then closed.</summary>
        public void Show()
        {
            loaded = false;
            Debug.Log("[ads] rewarded video");
            OnAdRewarded?.Invoke(this, new Reward { Type = "video", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            loaded = false;
            Debug.Log("[ads] interstitial");
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// Fetches nothing; the real banner requests an ad here.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            Debug.Log("[ads] banner shown at the bottom");
        }

        public void Hide()
        {
            Debug.Log("[ads] banner hidden");
        }

        public void Destroy()
        {
            Debug.Log("[ads] banner destroyed");
        }
    }
}
