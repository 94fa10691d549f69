/*
 * Shows the player's profile (name, identifier, avatar and social connection status) and passes
 * button actions on to the controllers. While the menu is enabled it listens to
 * FacebookController's ConnectionChanged, so the status label is redrawn when the server answers a
 * login. Start fills every field once. Afterwards the name field is refreshed after each edit, and
 * the avatar is refreshed each time AvatarMenu closes.
 */
using System;
using System.Linq;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World.Menus
{
    class UserInfoMenu : MonoBehaviour
    {
        public InputField PlayerName;
        public Text PlayerId;
        public GameObject FBConnected;
        public AvatarMenu AvatarMenu;
        public Image Avatar;

        void OnEnable()
        {
            FacebookController.Instance.ConnectionChanged += InstanceOnConnectionChanged;
        }

        // Use this for initialization
        void Start()
        {
            SetFBConnected();
            PlayerName.text = UserController.UserName;
            // Shows a placeholder until the player has an identifier.
            PlayerId.text = UserController.Identifier ?? "???-???-???";
            LoadAvatar();
        }

        void OnDisable()
        {
            if (FacebookController.Instance != null)
            {
                FacebookController.Instance.ConnectionChanged -= InstanceOnConnectionChanged;
            }
        }

        void InstanceOnConnectionChanged()
        {
            SetFBConnected();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void OnUserNameChanged(InputField input)
        {
            UserController.ChangeUserName(input.text);
            // Reads the name back from UserController rather than keeping the raw input, so the
            // field shows the value that was actually stored.
            PlayerName.text = UserController.UserName;
        }

        public void ChooseAvatar()
        {
            AvatarMenu.Open(OnAvatarChanged);
        }

        /// <summary>
        /// The changed flag is ignored; the avatar is reloaded whether or not a new one was picked.
        /// </summary>
        public void OnAvatarChanged(bool changed)
        {
            LoadAvatar();
        }

        void LoadAvatar()
        {
            // Leaves the image as it is while the avatar list has not been loaded.
            if (AvatarController.Instance.Avatars == null)
            {
                return;
            }

            Avatar ava;

            // An unset or unknown avatar name falls back to "orange". Single throws unless exactly
            // one avatar carries that name, so the list must contain exactly one "orange".
            if (UserController.Avatar != null && AvatarController.Instance.Avatars.Any(s => s.Name == UserController.Avatar))
            {
                ava = AvatarController.Instance.Avatars.Single(s => s.Name == UserController.Avatar);
            }
            else
            {
                ava = AvatarController.Instance.Avatars.Single(s => s.Name == "orange");
            }

            Avatar.sprite = ava.Sprite;
        }


        private void SetFBConnected()
        {
            Text button = FBConnected.GetComponentInChildren<Text>();
            // The label takes the localized t_connected text in green or the t_disconnected text
            // in red.
            if (GenericSingletonClass<FacebookController>.Instance.IsConnected())
            {
                button.text = GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue("t_connected");
                button.color = Color.green;


            }
            else
            {
                button.text = GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue("t_disconnected");
                button.color = Color.red;
            }
        }

        public void ConnectToFacebook()
        {
            FacebookController.Instance.FBConnect();
        }

        public void Share()
        {
            ShareController.Instance.Share();
        }
    }
}
