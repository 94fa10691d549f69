using Assets.Scripts.Finished;
using Assets.Scripts.Highscore;
using UnityEngine;
using static Example.Build;

namespace Example.Scenes
{
    /// <summary>
    /// "Complete": the finished level's score counting up, its medals and the way back.
    /// </summary>
    public static class CompleteScene
    {
        public static void Build()
        {
            Obj("Main Camera").Tag("MainCamera").At(0, 0, -10).With<Camera>(c => c.orthographic = true);
            Obj("Confetti").With<ParticleSystem>().With<ConfettiController>(out var confetti);
            var ui = Obj("UI");
            var message = Obj("DiamondMessage", ui, false).With<ProductMessage>(out var product);
            product.AmountText = Txt("Amount", message);
            ui.With<FinishedController>(f =>
            {
                f.Medals = new[] { Img("Bronze", ui).gameObject, Img("Silver", ui).gameObject, Img("Gold", ui).gameObject };
                f.Sun = Img("Sun", ui).gameObject;
                f.Score = Txt("Score", ui);
                f.Confetti = confetti;
                // Made after the controller, so its Start runs first; the bird readies itself in Awake.
                Obj("PlayerFinish").With<Animator>().With<PlayerFinish>(out var bird);
                f.Player = bird;
                f.Message = product;
                Btn("Continue", ui, f.BackToWorld, "Continue");
            });
        }
    }
}
