/*
 * Static entry point for opening the world scene's menus. Awake stores the scene's instance in a
 * static field and OnDestroy clears it. Every static Show method looks up a menu component on a
 * GameObject assigned in the inspector and opens it, so any call made while no instance is stored
 * throws a NullReferenceException. The public instance methods ending in External forward to their
 * static counterparts, which lets inspector-bound UI events reach them.
 */
using System;
using System.Collections;
using Assets.Scripts.World.Menus;
using UnityEngine;

namespace Assets.Scripts.World
{
    public class UIController : MonoBehaviour
    {
        private static UIController _uiController;

        public GameObject LevelMenu;
        public GameObject InfoMenu;
        public GameObject IngameMenu;
        public GameObject UserMenu;
        public GameObject ShopMenu;
        public GameObject SettingMenu;
        public GameObject NameMenu;
        public GameObject UserInfoButton;
        public GameObject ConnectionFailMenu;
        public GameObject NotificationInfo;
        public GameObject BirdMessageInfoMenu;
        public GameObject UnlockMenu;
        public GameObject UnlockWorldMenu;
        public GameObject RateUsMenu;
        public GameObject CloseGameMenu;


        public static void ShowLevelMenu(LevelController levelController)
        {
            // A static method cannot start a coroutine itself, so the stored instance runs it; the
            // level menu opens 0.2 seconds after the call.
            _uiController.StartCoroutine(_uiController.OpenLevelMenu(levelController));
        }

        IEnumerator OpenLevelMenu(LevelController levelController)
        {
            yield return new WaitForSeconds(0.2f);
            LevelMenu menu = _uiController.LevelMenu.GetComponent<LevelMenu>();
            menu.Open(levelController);
        }

        public static void ShowRateUs()
        {
            RateUsMenu menu = _uiController.RateUsMenu.GetComponent<RateUsMenu>();
            menu.Open();
        }

        public static void ShowCloseGameMenu()
        {
            CloseGameMenu menu = _uiController.CloseGameMenu.GetComponent<CloseGameMenu>();
            menu.Open();
        }

        public static void ShowInfoMenu(string title, string message)
        {
            InfoMenu menu = _uiController.InfoMenu.GetComponent<InfoMenu>();
            menu.Open(title, message);
        }

        public static void ShowNameMenu(Action<bool> closeAction)
        {
            NameMenu menu = _uiController.NameMenu.GetComponent<NameMenu>();
            menu.Open(closeAction);
        }


        public static void ShowIngameMenu()
        {
            IngameMenu menu = _uiController.IngameMenu.GetComponent<IngameMenu>();
            menu.Open();
        }

        /// <summary>
        /// Besides closing the ingame menu, this forces the settings menu closed by passing close
        /// as true.
        /// </summary>
        public static void CloseIngameMenu()
        {
            IngameMenu menu = _uiController.IngameMenu.GetComponent<IngameMenu>();
            ShowSettingMenu(true);
            menu.Close();
        }

        public static void ShowUserInfoNotification(bool show)
        {
            UserInfoButton userInfo = _uiController.UserInfoButton.GetComponent<UserInfoButton>();
            userInfo.ShowNotificationIcon(show);
        }

        /// <summary>
        /// The order is: close the ingame menu, which also closes the settings menu; fill in the
        /// text; open the notification; then reopen the ingame menu straight away.
        /// </summary>
        public static void ShowNotification(string text)
        {
            CloseIngameMenu();
            NotificationMenu notification = _uiController.NotificationInfo.GetComponent<NotificationMenu>();
            notification.NotificationText.text = text;
            notification.Open();
            ShowIngameMenu();
        }

        public static void ShowBirdInfoMessages(BirdMessageInfoMenu.BirdMessageType type, string text)
        {
            BirdMessageInfoMenu menu = _uiController.BirdMessageInfoMenu.GetComponent<BirdMessageInfoMenu>();
            menu.NotificationText.text = text;
            menu.Open(type);
        }

        public void ShowUserMenuExternal()
        {
            ShowUserMenu();
        }

        public static void ShowUserMenu()
        {
            UserMenu menu = _uiController.UserMenu.GetComponent<UserMenu>();
            menu.Open();
        }

        public void ShowSettingMenuExternal ()
        {
            ShowSettingMenu();
        }
        /// <summary>
        /// Toggles the settings menu. If it is active, or close is true, it is closed; otherwise it
        /// is opened. For example, two calls through ShowSettingMenuExternal first open it and then
        /// close it.
        /// </summary>
        public static void ShowSettingMenu (bool close = false)
        {
            SettingMenu menu = _uiController.SettingMenu.GetComponent<SettingMenu>();
            if (menu.isActiveAndEnabled || close)
            {
                menu.Close();
            }
            else
            {
                menu.Open();
            }
            
        }

        public void ShowShopMenuExternal()
        {
            ShowShopMenu();
        }
        public static void ShowShopMenu()
        {
            ShopMenu menu = _uiController.ShopMenu.GetComponent<ShopMenu>();
            menu.Open();
        }

        public static void ShowConnectionFailMenu()
        {
            ConnectionFailMenu menu = _uiController.ConnectionFailMenu.GetComponent<ConnectionFailMenu>();
            menu.Open();
        }

        public static void ShowUnlockCharMenu(Sprite sprite, Action<bool> closed)
        {
            UnlockCharMenu menu = _uiController.UnlockMenu.GetComponent<UnlockCharMenu>();
            menu.Open(sprite, closed);
        }

        public static void ShowUnlockWorldMenu(LevelController.TypeOfWorld world, Action<bool> closed)
        {
            UnlockWorldMenu menu = _uiController.UnlockWorldMenu.GetComponent<UnlockWorldMenu>();
            menu.Open(world, closed);
        }


        // Use this for initialization
        void Awake()
        {
            // Whichever UIController wakes last is the one every static call uses.
            _uiController = this;

        }

        void OnDestroy()
        {
            // From here on, static Show calls throw until another instance wakes.
            _uiController = null;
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
        }
    }
}
