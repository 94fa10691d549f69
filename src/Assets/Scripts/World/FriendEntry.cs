/*
 * Fills one row of the friends list with a user's name, avatar and either medal counts or the
 * confirm controls for a pending invitation. Row colors come from static colors parsed in OnEnable
 * and are chosen by the IsEven and IsYour flags. Unfriend and Accept pass the user to
 * FriendsController and reload the list whatever the result.
 */
using UnityEngine;
using Assets.Scripts.Main;
using Assets.Scripts.Model;
using System.Linq;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.World
{
    public class FriendEntry : MonoBehaviour
    {
        public GameObject Medals;
        public GameObject Confirm;
        public Text RankText;
        public Text PlayerText;
        public Text BronzeMedals;
        public Text SilverMedals;
        public Text GoldMedals;
        public Image Avatar;
        private User _User;
        public Image Background;
        public bool IsEven = false;
        public bool IsYour = false;
        public int Transparent = 0;
        private static Color EvenColor;
        private static Color OddColor;
        private static Color YourColor;
        private static Color TextColor;

        public void SetUser(User user)
        {
            _User = user;
            PlayerText.text = _User.Name;
            Avatar avatar;
            // Unknown or missing avatar names fall back to "orange"; Single requires exactly one
            // avatar with the matched name.
            if (user.Avatar != null && AvatarController.Instance.Avatars.Any(s => s.Name == user.Avatar))
            {
                avatar = AvatarController.Instance.Avatars.Single(s => s.Name == user.Avatar);
            }
            else
            {
                avatar = AvatarController.Instance.Avatars.Single(s => s.Name == "orange");
            }
            Avatar.sprite = avatar.Sprite;
            // Pending invitations show the confirm controls in place of medals and also raise the
            // user info notification.
            if (user.Invated)
            {
                UIController.ShowUserInfoNotification(true);
                Medals.SetActive(false);
                Confirm.SetActive(true);
            }
            else
            {
                BronzeMedals.text = user.MedalsBronze.ToString();
                SilverMedals.text = user.MedalsSilver.ToString();
                GoldMedals.text = user.MedalsGold.ToString();
                Medals.SetActive(true);
                Confirm.SetActive(false);
            }

            SetBackgroundColor();
        }

        void OnEnable()
        {
            // SetBackgroundColor reads Background and these colors, so it needs OnEnable to have
            // run first.
            Background = GetComponent<Image>();
            ColorUtility.TryParseHtmlString("#f5eed1", out EvenColor);
            ColorUtility.TryParseHtmlString("#e9d9af", out OddColor);
            ColorUtility.TryParseHtmlString("#b19973", out YourColor);
            ColorUtility.TryParseHtmlString("#f5edcf", out TextColor);
        }

        public void SetBackgroundColor()
        {
            if (IsEven)
            {
                Background.color = EvenColor;
            }
            else
            {
                Background.color = OddColor;
            }

            // The own-player flag overrides the stripe color and also recolors both text fields.
            if (IsYour)
            {
                Background.color = YourColor;
                RankText.color = TextColor;
                PlayerText.color = TextColor;
            }
        }

	    // Update is called once per frame
	    void Update () 
        {
	
	    }

        public void Unfriend()
        {
            // The removed flag is ignored; the list is reloaded whether or not the call succeeded.
            FriendsController.Unfriend(_User, delegate(bool removed)
            {
                FriendsController.LoadFriends();
            });
        }

        public void Accept()
        {
            FriendsController.Accept(_User, delegate(bool accepted)
            {
                FriendsController.LoadFriends();
            });
        }
    }
}
