/*
 * Fills a UI holder with one entry per friend that User.GetFriends returns, each time the object
 * is enabled, and destroys those entries again when it is disabled. The request is asynchronous.
 * The static LoadFriends hands its result to SetFriendList on the instance that registered itself
 * in Awake. A failed request or an empty list shows a translated info text instead of entries. The
 * static Unfriend and Accept helpers close the user info notification, send the request, and
 * report success through a callback.
 */
using Assets.Scripts.Main;
using Assets.Scripts.Model;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World

{
    public class FriendsController : MonoBehaviour
    {

        public Transform FriendsHolder;
        public Transform FriendEntry;

        public Text InfoText;

        /// <summary>
        /// Panel height used whenever there are seven friends or fewer. Each entry takes
        /// _ItemHeight of 119 units.
        /// </summary>
        private float _AreaHeight = 775f;
        private float _ItemHeight = 119f;
        private float _ScrollHeight;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy. The static methods reach the live instance only
        /// through this field.
        /// </summary>
        private static FriendsController _FriendsController;

        #region MonoBehaviour Events 
        protected void Awake()
        {
            _FriendsController = this;
        }

        protected void OnDestroy()
        {
            if (_FriendsController != null)
            {
                _FriendsController = null;
            }
        }

        private void Start()
        {
            
        }

        private void OnEnable()
        {
            HideInfoText();
            LoadFriends();
        }

        public static void LoadFriends()
        {
            User.GetFriends(_FriendsController.SetFriendList);
        }

        private void Update()
        {

        }

        private void OnDisable()
        {
            RemoveFriendList();
        }

        public void RemoveFriendList()
        {
            foreach (Transform child in FriendsHolder.transform)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Callback for User.GetFriends. It rebuilds the holder's children from the returned list
        /// and sizes the holder so every entry fits.
        /// </summary>
        private void SetFriendList(List<User> friends, bool successful)
        {
            if (!successful)
            {
                ShowInfoText("t_connection_error_text_friends,t_connection_error_text");
                return;
            }

            // Clearing happens after the success check, so on a failed request any entries already
            // in the holder stay under the error text.
            RemoveFriendList();

            // An empty or null list shows a hint.
            if (friends == null || friends.Count == 0)
            {
                ShowInfoText("t_friend_list_info");
                return;
            }

            HideInfoText();

            RectTransform holder;
            holder = FriendsHolder.GetComponent<RectTransform>();

            int i = 0;
            // With 10 friends the height becomes 119 * 10 = 1190. With 7 or fewer it stays at 775,
            // so a short list still fills the visible area.
            _ScrollHeight = _AreaHeight;
            if (friends.Count > 7)
            {
                _ScrollHeight = _ItemHeight*friends.Count;
            }

            holder.anchoredPosition = new Vector2(0, -_ScrollHeight);
            holder.localPosition = new Vector2(0, -_ScrollHeight);
            holder.sizeDelta = new Vector2(153, _ScrollHeight);

            // The start is half an item above the holder's top edge, so the first subtraction
            // centres the first entry in the top slot. For 10 friends: 1190 / 2 + 59.5 = 654.5,
            // then the entries sit at 535.5, 416.5 and so on.
            var pos = new Vector2(0, _ScrollHeight / 2f + _ItemHeight / 2f);
            foreach (User friend in friends)
            {
                pos = new Vector2(pos.x, pos.y - _ItemHeight);
                var friendEntry = Instantiate(FriendEntry, pos, Quaternion.identity);
                friendEntry.transform.SetParent(FriendsHolder, false);
                FriendEntry entry = friendEntry.GetComponent<FriendEntry>();

                // Alternates true and false per row, starting with true for the first friend.
                entry.IsEven = i%2 == 0;
                entry.SetUser(friend);
                friendEntry.gameObject.SetActive(true);
                i++;
            }
           
        }
        #endregion

        public void ShowInfoText(string translationString)
        {
            TranslatedText txt = InfoText.GetComponent<TranslatedText>();
            txt.TranslationKey = translationString;
            txt.Refresh();
            InfoText.gameObject.SetActive(true);

        }

        public void HideInfoText()
        {
            InfoText.gameObject.SetActive(false);
        }

        /// <summary>
        /// The callback is invoked, with true, only when the returned user's Identifier matches the
        /// requested one. On a null or different result it is not invoked at all.
        /// </summary>
        public static void Unfriend(User user, System.Action<bool> callback)
        {
            UIController.ShowUserInfoNotification(false);
            User.DeleteFriend(user.Identifier, result =>
            {
                if (result != null && result.Identifier == user.Identifier)
                {
                    callback(true);
                }
            });
        }

        public static void Accept(User user, System.Action<bool> callback)
        {
            UIController.ShowUserInfoNotification(false);
            User.AcceptFriend(user.Identifier, result =>
            {
                if (result != null && result.Identifier == user.Identifier)
                {
                    callback(true);
                }
            });
        }

    }
}
