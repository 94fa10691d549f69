/*
 * Builds the level-run scene while its roots are still inactive, so every field is assigned before
 * any script's Awake runs. The HUD, bird, pipe looper and controllers come first. Menus builds
 * each menu, hands it to GameUIController or to the menus that use it, and returns the closing
 * menu that PlayController receives. Two menus, connection failure and shop, are built once and
 * shared by the shop and pause menus. The pause menu is the only one built active; Wake hides it.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Highscore;
using Assets.Scripts.Highscore.Menus;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Build;

namespace Example.Scenes
{
    /// <summary>
    /// "HighscoreGame": one run of the current level. The bird flies at x -14.18 and shoots to
    /// the right; pipes come from x 20 and a trigger at x -22 recycles them.
    /// </summary>
    public static class HighscoreScene
    {
        public static void Build()
        {
            // At z -10 the camera looks at the z 0 plane; orthographic size 10 shows y from -10 to
            // 10.
            Obj("Main Camera").Tag("MainCamera").At(0, 0, -10).With<Camera>(c =>
            {
                c.orthographic = true;
                c.orthographicSize = 10;
            });
            Obj("EventSystem").With<EventSystem>();
            Obj("MathTasksController").With<MathTasksController>();
            Obj("PipeController").With<PipeController>();
            Obj("Confetti").With<ParticleSystem>().With<ConfettiController>(out var confetti);
            // GameUIController is taken out so Menus can fill its menu fields.
            var ui = Obj("UI").With<GameUIController>(out var game);
            var hud = Obj("HUD", ui);
            // s.gameObject is the Score object, so both parts become its children.
            Obj("Score", hud).With<ScoreController>(s =>
            {
                s.ScoreText = Txt("ScoreText", s.gameObject);
                s.ScoreImage = Img("ScoreImage", s.gameObject);
            });
            var lives = Obj("Lives", hud);
            // Three life images; Show counts the active ones as lives.
            lives.With<Live>(l => l.Lives = new[] { Img("Life1", lives).gameObject, Img("Life2", lives).gameObject, Img("Life3", lives).gameObject });
            var messages = Obj("Messages", hud);
            messages.With<IngameMessages>(m =>
            {
                m.HigscoreMessage = Txt("HighscoreMessage", messages, "New highscore!").gameObject;
                m.BronzeMessager = Txt("BronzeMessage", messages, "Bronze medal!").gameObject;
                m.SilverMessage = Txt("SilverMessage", messages, "Silver medal!").gameObject;
                m.GoldMessage = Txt("GoldMessage", messages, "Gold medal!").gameObject;
                m.SpeedUpMessage = Txt("SpeedUpMessage", messages, "Speed up!").gameObject;
            });
            // The countdown text starts inactive; PlayController receives its component.
            var countDown = Txt("CountDown", hud, "", null, false).gameObject.AddComponent<CountDown>();
            // Built before PlayController, which needs the returned menu.
            var close = Menus(ui, game);

            var bird = Obj("Player").At(-14.18f, 0).Box(0.8f, 0.5f).With<Rigidbody2D>().With<SpriteRenderer>().With<Animator>();
            // The sprite sheet animator is taken out and given to Player together with the bullet
            // prefab registered in Host.Setup.
            bird.With<SpriteSheetAnimator>(out var skin).With<Player>(p =>
            {
                p.SpriteSheet = skin;
                p.BulletPrefab = Prefabs.Bullet;
            });
            // A still body, so that the pipes' trigger boxes meet it.
            Obj("PipeLooper").At(-22, 0).Box(1, 100, true).With<Rigidbody2D>(b => b.isKinematic = true).With<PipeLooper>();
            // Built last; it gets the countdown, the closing menu and the confetti.
            Obj("PlayController").With<PlayController>(p =>
            {
                p.CountDown = countDown;
                p.CloseInGameMenu = close;
                p.Confetti = confetti;
            });
        }

        /// <summary>
        /// The menus of GameUIController; returns the one escape opens.
        /// </summary>
        static CloseInGameMenu Menus(GameObject ui, GameUIController game)
        {
            var ingame = Obj("IngameMenu", ui, false).With<IngameMenu>(out var i);
            i.MathButtons = new List<MathButton>();
            // Three answer buttons with empty labels; Show lists them under answers.
            for (var n = 1; n <= 3; n++)
            {
                i.MathButtons.Add(Btn("Answer" + n, ingame, null, "").gameObject.AddComponent<MathButton>());
            }
            var diamond = Obj("DiamondMessage", ingame, false).With<ProductMessage>(out var product);
            product.AmountText = Txt("Amount", diamond);
            i.ProductMessage = product;
            var unlocked = Obj("LevelUnlocked", ingame, false).With<InfoMessageMenu>(out var info);
            // The key lets TranslatedText fill the text in the current language.
            Txt("Text", unlocked, "", "t_pause_info_won");
            i.InfoMessage = info;
            game.IngameMenu = ingame;

            var start = Obj("StartMenu", ui, false).With<StartMenu>();
            Txt("Text", start, "", "t_tutorial_info");
            game.StartMenu = start;

            // Shared: the shop and the pause menu both point to this menu.
            var fail = Obj("ConnectionFailMenu", ui, false).With<ConnectionFailMenu>(out var f);
            Txt("Message", fail, "", "t_connection_error_text");
            Btn("ConnectionFailOk", fail, f.Close, "OK");

            var shop = Obj("ShopMenu", ui, false).With<ShopMenu>(out var s);
            // The purchaser sits on the shop object itself.
            s.Purchaser = shop.AddComponent<Purchaser>();
            // Each lambda captures the shop menu and passes its product id string as it stands.
            s.Diamonds40 = Btn("Diamonds40", shop, () => s.BuyConsumabl("diamonds40"), "");
            s.Diamonds200 = Btn("Diamonds200", shop, () => s.BuyConsumabl("diamonds200"), "");
            s.Diamonds400 = Btn("Diamonds400", shop, () => s.BuyConsumabl("damonds400"), "");
            s.Diamonds800 = Btn("Diamonds800", shop, () => s.BuyConsumabl("damonds800"), "");
            s.ConnectionFailMenu = f;
            Btn("ShopClose", shop, s.Close, "Close");

            // Its Open reads what its Awake found before it shows itself, so it wakes with the scene.
            var pause = Obj("PauseMenu", ui).WakeHidden().With<PauseMenu>(out var p);
            p.HighScoreContent = Obj("HighScoreContent", pause);
            p.CurrentScore = Obj("CurrentScore", p.HighScoreContent);
            // Both score parts have a child named "Text", which Show prefixes with the parent's
            // name.
            Txt("Text", p.CurrentScore);
            p.BestScore = Obj("BestScore", p.HighScoreContent);
            Txt("Text", p.BestScore);
            p.Bronze = Dim(Img("Bronze", pause));
            p.Silver = Dim(Img("Silver", pause));
            p.Gold = Dim(Img("Gold", pause));
            p.Respan = Btn("Revive", pause, () => p.SaveMe(), "Revive for diamonds").gameObject;
            // A second text under the revive button, besides its label.
            p.DiamondAmount = Txt("DiamondAmount", p.Respan);
            p.RespanFree = Btn("ReviveFree", pause, p.SaveMeFree, "Revive free (video)").gameObject;
            Btn("Retry", pause, p.OkButtonPressed, "Retry");
            Btn("PauseBackToWorld", pause, p.BackToWorldPressed, "Back to the world");
            p.ConnectionFailMenu = f;
            p.ShopMenu = s;
            game.PauseMenu = pause;

            var bird = Obj("BirdMessageMenu", ui, false).With<Animator>().With<BirdMessageInfoMenu>(out var b);
            b.NotificationText = Txt("BirdText", bird);
            Btn("BirdMessageNext", bird, b.Click, "OK");
            game.BirdMessageMenu = b;

            // Returned to Build for PlayController; it starts inactive like the other menus.
            var close = Obj("CloseInGameMenu", ui, false).With<CloseInGameMenu>(out var c);
            Txt("Title", close, "Leave the level?");
            Btn("Resume", close, c.Close, "Resume");
            Btn("BackToWorld", close, c.BackToWorld, "Back to the world");
            return c;
        }

        /// <summary>
        /// A medal not reached yet: faint until the pause menu's count-up passes it.
        /// </summary>
        static GameObject Dim(Image medal)
        {
            // Black at 40 % alpha, since the other channels stay 0; Show marks it "(faded)".
            medal.color = new Color { a = 0.4f };
            return medal.gameObject;
        }
    }
}
