/*
 * Waits for the first input to start a run. Open shows the menu and unpauses, Update checks for
 * touch until the game has started, and StartGame tells PlayController to begin and closes the
 * menu.
 */
using Assets.Scripts.Highscore;
using Assets.Scripts.Main.UI;
using System;
using UnityEngine;
using Assets.Scripts.Main;
using Assets.Scripts.World;

namespace Assets.Scripts.Highscore.Menus
{
    public class StartMenu : Menu
    {
        public override void Open(Action<bool> closeAction = null)
        {
            gameObject.SetActive(true);
            GameController.UnPauseGame();
        }

        // Update is called once per frame
        protected override void Update()
        {
            if (!PlayController.GameStarted)
            {
                HandleTouch();
            }
        }

        private void HandleTouch()
        {
            // Any touch while the game is not paused starts the run.
            if (!GameController.IsGamePaused() && Input.touchCount > 0)
            {
                StartGame();
            }
        }

        /// <summary>
        /// Mouse counterpart of HandleTouch, firing when the left button is released.
        /// </summary>
        private void HandleWin()
        {
            if (!GameController.IsGamePaused() && Input.GetMouseButtonUp(0))
            {
                StartGame();
            }
        }

        private void StartGame()
        {
            PlayController.StartGame();
            Close();
        }
    }
}
