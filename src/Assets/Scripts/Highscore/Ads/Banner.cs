using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Assets.Scripts.Highscore.Ads
{
    public class Banner : MonoBehaviour
    {
        private BannerView _bannerView;

        private void Awake()
        {
#if UNITY_ANDROID
            var adUnitId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
#elif UNITY_IPHONE
      var adUnitId = "---";
#else
      string adUnitId = "unexpected_platform";
#endif
            Debug.Log("LOAD AD" + adUnitId);
            _bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            var request = new AdRequest.Builder().Build();
            _bannerView.OnAdLoaded += HandleOnAdLoaded;
            _bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            _bannerView.LoadAd(request);
        }

        public void HandleOnAdLoaded(object sender, EventArgs args)
        {
            MonoBehaviour.print("OnAdLoaded event received.");

            Show();
        }


        public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.LogError("Interstitial Failed to load: " + args.Message);
        }

        public void Show()
        {
            if (_bannerView != null)
            {
                _bannerView.Show();
            }
        }

        public void Hide()
        {
            if (_bannerView != null)
            {
                _bannerView.Hide();
            }
        }

        private void OnDestroy()
        {
            if (_bannerView != null)
            {
                _bannerView.OnAdLoaded -= HandleOnAdLoaded;
                _bannerView.Destroy();
            }
        }
    }
}
