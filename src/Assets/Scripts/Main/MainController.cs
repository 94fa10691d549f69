using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Main
{
    /// <summary>
    /// Lives on the first scene's persistent object: once that scene has started it moves on to
    /// the World scene, and SwitchScene changes scenes behind the loading screen.
    /// </summary>
    public class MainController : MonoBehaviour
    {
        /// <summary>
        /// Prefab of the loading screen, used when no loading screen is up yet.
        /// </summary>
        private const string _LoadingScreenPrefab = "Prefab/LoadingScreen";

        protected void Start()
        {
            // IntroController runs this only once, 0.1 s later, after every Start of the first scene.
            IntroController.LoadingDone(() => SwitchScene("World"));
        }

        /// <summary>
        /// Aborts pending requests, keeps a loading screen over the scene load and removes it once
        /// it has been up for its minimum time. The first scene's own loading screen is reused, so
        /// the intro counts towards that time.
        /// </summary>
        public static void SwitchScene(string sceneName)
        {
            ConnectorController.Instance.KillAll();

            var loadingScreen = FindObjectOfType<LoadingScreen>();
            if (loadingScreen == null)
            {
                var prefab = Resources.Load(_LoadingScreenPrefab) as GameObject;
                loadingScreen = Instantiate(prefab).GetComponent<LoadingScreen>();
            }
            var screen = loadingScreen.gameObject;
            DontDestroyOnLoad(screen);

            SceneManager.LoadScene(sceneName);

            LoadingScreen.Done = false;
            LoadingScreen.LoadingDone(() => Destroy(screen));
        }
    }
}
