using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Assets.Scripts.Highscore.Ads
{
    public class AdmobVideo : Video
    {
        private RewardBasedVideoAd _video;
        private Action<bool> _rewardedAction;

        public AdmobVideo()
        {
            Load();
        }

        public override void Load()
        {
            Closed = true;
#if UNITY_ANDROID
            string adUnitId = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
#elif UNITY_IPHONE
      string adUnitId = "YOUR_IOS_REWARDED_AD_UNIT_ID";
#else
      string adUnitId = "unexpected_platform";
#endif
            _video = RewardBasedVideoAd.Instance;
            var request = new AdRequest.Builder().Build();
            _video.LoadAd(request, adUnitId);
            _video.OnAdClosed -= VideoOnOnAdClosed;
            _video.OnAdClosed += VideoOnOnAdClosed;
            _video.OnAdLoaded -= VideoOnOnAdLoaded;
            _video.OnAdLoaded += VideoOnOnAdLoaded;
            _video.OnAdFailedToLoad -= VideoOnOnAdFailedToLoad;
            _video.OnAdFailedToLoad += VideoOnOnAdFailedToLoad;
        }

        private void VideoOnOnAdClosed(object sender, EventArgs args)
        {
            Load();
        }

        private void VideoOnOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
        {
            Debug.Log("ERROR" + adFailedToLoadEventArgs.Message);
        }

        public override void Show(Action<bool> rewardedAction)
        {
            if (_video.IsLoaded())
            {
                _video.Show();
                _rewardedAction = rewardedAction;
                _video.OnAdRewarded -= VideoOnOnAdRewarded;
                _video.OnAdRewarded += VideoOnOnAdRewarded;
            }
            else
            {
                rewardedAction(false);
            }
        }

        private void VideoOnOnAdRewarded(object sender, Reward reward)
        {
            Closed = false;
            if (_rewardedAction != null)
            {
                _rewardedAction(true);
            }
        }


        public override bool IsLoaded()
        {
            return _video.IsLoaded();
        }

        private void VideoOnOnAdLoaded(object sender, EventArgs eventArgs)
        {
            Debug.Log("video is loaded");
        }
    }
}
