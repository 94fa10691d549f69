using Assets.Scripts;
using Assets.Scripts.Highscore.Ads;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using static Example.Build;

namespace Example.Scenes
{
    /// <summary>
    /// "Start": the objects that live on through every scene, and the loading screen over the
    /// intro; MainController then switches to the World scene.
    /// </summary>
    public static class FirstScene
    {
        public static void Build()
        {
            Obj("GameController").With<GameController>().With<MainController>();
            Obj("Helper").With<Helper>();
            Obj("Sounds").With<Sounds>();
            Obj("SoundController").With<SoundController>();
            Obj("LanguageController").With<LanguageController>();
            Obj("AdsManager").With<AdsManager>();
            Prefabs.LoadingScreen(Obj("LoadingScreen")).With<IntroController>();
        }
    }
}
