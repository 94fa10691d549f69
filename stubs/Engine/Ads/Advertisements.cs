// Stands in for the engine's ad service (UnityEngine.Advertisements): a plain video that is ready
// once initialised and ends Finished on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool _Initialized;

        public static bool isSupported
        {
            get
            {
                return true;
            }
        }

        public static void Initialize(string gameId)
        {
            _Initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return _Initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Video shown: " + placementId);
            EngineHost.RunOnMainThread(() => showOptions.resultCallback(ShowResult.Finished));
        }
    }
}
