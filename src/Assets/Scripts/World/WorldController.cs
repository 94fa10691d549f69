/*
 * Starts the world scene. Awake stops all sounds, unpauses the game, shows the ingame menu, loads
 * the user, starts the background music, registers Ready with LevelsController, hides the profile
 * notification and checks for friend requests. Ready shows the first-start greeting or counts game
 * starts toward the rating prompt, schedules a character check one second later, and marks the
 * scene as ready. Update opens the quit menu on Escape and, once the scene is ready, sends any
 * pending deeplink friend invitation.
 */
using Assets.Scripts.Main;
using Assets.Scripts.World.Menus;
using UnityEngine;

namespace Assets.Scripts.World
{
    public class WorldController : MonoBehaviour
    {
        private static WorldController worldController;
        private bool IsReady;
        private bool _DeeplinkCheck;


        void Awake()
        {
            SoundController.instance.StopAll();

            worldController = this;
            GameController.UnPauseGame();
            UIController.ShowIngameMenu();
            UserController.Load();
            SoundController.instance.PlayMusic(Sounds.BackgroundMusic);
            LevelsController.AddEvent(Ready);
            UIController.ShowUserInfoNotification(false);

            Model.User.CheckFriendRequests();
        }

        /// <summary>
        /// The first-start greeting takes precedence, so on that run the rating counter is not
        /// touched.
        /// </summary>
        void Ready(object sender, LevelController.LevelInfo finishedLevel)
        {
            if (GameController.FirstStart)
            {
                // Show hello info
                string text =
                    string.Format(
                        GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue("t_hello"),
                        UserController.UserName);

                UIController.ShowBirdInfoMessages(
                    BirdMessageInfoMenu.BirdMessageType.Happy,
                    text);

                GameController.FirstStart = false;
                GameController.Save();
            }
            else if (GameController.GameStart)
            {
                if (!GameController.HasRated)
                {
                    GameController.Counter++;

                    // Example: the counter goes from 4 to 5, 5 % 5 is 0, so the prompt is shown
                    // and the counter is reset to 0. The prompt therefore appears on every fifth
                    // start until the player has rated.
                    if (GameController.Counter%5 == 0)
                    {
                        UIController.ShowRateUs();
                        GameController.Counter = 0;
                    }
                }

                GameController.GameStart = false;
            }
            // Runs one second after Ready.
            StartCoroutine(CheckCharsEnum());


            IsReady = true;
        }


        System.Collections.IEnumerator CheckCharsEnum ()
        {
            yield return new WaitForSeconds(1);
            GenericSingletonClass<AchievementController>.Instance.CheckChars();
        }

        void OnDestroy()
        {
            if (worldController != null)
            {
                worldController = null;
            }
        }

        void OnDisable()
        {
        }

        void OnEnable()
        {
        }

        void Start()
        {
        }

        void Update()
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UIController.ShowCloseGameMenu();
            }

          

            // The _DeeplinkCheck flag stops the invitation from being sent again on every frame
            // while a request is out. Only the callback clears the flag, together with
            // DeeplinkFriend.
            if (IsReady && !string.IsNullOrEmpty(GameController.DeeplinkFriend) && !_DeeplinkCheck)
            {
                DeeplinkCheck();
            }
        }

        void DeeplinkCheck()
        {

            _DeeplinkCheck = true;

          
            

            Model.User.SendFriendInvitation(GameController.DeeplinkFriend, user =>
                    {
                        // The localized success text is formatted with the invited user's name.
                        UIController.ShowInfoMenu(GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue("t_info"), string.Format(GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue("t_friendship_request_successfully"), user.Name));
                        GameController.DeeplinkFriend = null;
                    _DeeplinkCheck = false;
                });
        }
    }
}
