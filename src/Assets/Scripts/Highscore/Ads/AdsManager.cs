/*
 * Keeps a single AdsManager across scenes and creates its reward video in Start.
 */
using Assets.Scripts.World;
using UnityEngine;

namespace Assets.Scripts.Highscore.Ads
{
    public class AdsManager : MonoBehaviour
    {
        public static AdsManager instance = null;
        public Video RewardVideo;
        public string AdProvider = "unity";

        public void Awake()
        {
            // The first instance survives scene loads, and any later duplicate destroys its own
            // GameObject.
            if (instance == null)
            {
                DontDestroyOnLoad(gameObject);
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            // This overwrites AdProvider, so the admob case always runs and an AdmobVideo is
            // created whatever the field held.
            AdProvider = "admob";
            switch (AdProvider)
            {
                case "admob":
                    RewardVideo = new AdmobVideo();
                    break;
                case "unity":
                    RewardVideo = new UnityVideo();
                    break;
            }
        }
    }
}
