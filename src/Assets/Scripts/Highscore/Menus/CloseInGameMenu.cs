/*
 * Pause menu for play: opening it pauses the game and saves the user first, closing it unpauses,
 * and BackToWorld closes before calling PlayController.Done, so the game is unpaused when Done
 * runs.
 */
namespace Assets.Scripts.Highscore.Menus {
    using Main.UI;
    using Main;
    using UnityEngine;

    public class CloseInGameMenu : Menu {

        public override void Open(System.Action<bool> closeAction = null) {
            GameController.PauseGame();
            UserController.Save(false);
            base.Open(closeAction);
        }

        public override void Close() {
            GameController.UnPauseGame();
            base.Close();
        }

        public void BackToWorld() {
            Close();
            PlayController.Done();
        }
    }
}
