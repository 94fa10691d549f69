// Stands in for the mobile ads SDK (GoogleMobileAds.Api): plain ads that load on the next frame,
// show nothing and print a line.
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

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    /// <summary>
    /// One rewarded video: LoadAd makes it loaded on the next frame; Show plays it at once and,
    /// on the next frame, rewards and closes it (it must then be loaded again).
    /// </summary>
    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd _Instance = new RewardBasedVideoAd();
        bool _Loaded;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                return _Instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            EngineHost.RunOnMainThread(() =>
            {
                _Loaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return _Loaded;
        }

        public void Show()
        {
            if (!_Loaded)
            {
                return;
            }
            _Loaded = false;
            Debug.Log("Rewarded video shown");
            EngineHost.RunOnMainThread(() =>
            {
                if (OnAdRewarded != null)
                {
                    OnAdRewarded(this, new Reward());
                }
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            });
        }
    }

    /// <summary>
    /// A banner: LoadAd reports it loaded on the next frame; Show and Hide print a line.
    /// </summary>
    public class BannerView
    {
        bool _Destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            EngineHost.RunOnMainThread(() =>
            {
                if (_Destroyed)
                {
                    return;
                }
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public void Show()
        {
            Debug.Log("Banner shown");
        }

        public void Hide()
        {
            Debug.Log("Banner hidden");
        }

        public void Destroy()
        {
            _Destroyed = true;
            Debug.Log("Banner destroyed");
        }
    }
}
