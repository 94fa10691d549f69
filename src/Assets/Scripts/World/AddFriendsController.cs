/*
 * Runs the friend search and friend list panel. OnEnable clears the list and asks
 * User.InvatedFriends for invited friends, and ShowUsers appends them and rebuilds the rows.
 * SearchFriend checks the typed id and passes a match to ShowUser, which puts the found user at
 * the top. OnPlayerIdChanged reformats the field into dash-separated groups as the player types. A
 * static instance set in Awake lets the static FriendRequest reset and reload the panel after an
 * invitation is sent, so a live controller must exist when it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Main;
using Assets.Scripts.Model;
using System.Linq;
using UnityEngine.UI;
using System;
using Assets.Scripts.World.Menus;
using System.Text.RegularExpressions;

namespace Assets.Scripts.World {
    class AddFriendsController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; FriendRequest dereferences it, so it must not run
        /// after the panel is destroyed.
        /// </summary>
        private static AddFriendsController _AddFriendsController;
        /// <summary>
        /// Holds the last formatted field value; OnPlayerIdChanged compares its dash count with the
        /// new text to tell whether the player erased a dash.
        /// </summary>
        private String _PlayerId = String.Empty;
        private List<User> _Friends;
        public Transform FriendsHolder;
        public Transform UserEntry;

	    public InputField PlayerIdField;
	    public Text InfoText;
	    public InvateFriendsMenu InvateMenu;

        /// <summary>
        /// Content height of the scroll area, recomputed in RefreshFriendList from the visible area
        /// and row height below.
        /// </summary>
        private float _ScrollHeight;
        private float _AreaHeight = 554f;
        private float _ItemHeight = 119f;
        protected void Awake()
        {
            _AddFriendsController = this;
        }

        protected void OnDestroy()
        {
            if (_AddFriendsController != null) {
                _AddFriendsController = null;
            }
        }

	    void Start () {
            // OnPlayerIdChanged assigns the field's text itself, which can raise this event again;
            // the second pass reformats its own output to the same string, so the text settles.
            PlayerIdField.onValueChanged.AddListener(delegate { OnPlayerIdChanged(); });
	    }

        void OnEnable()
        {
            HideInfoText();
            // Resetting the list before the request keeps users from an earlier opening from being
            // merged with the new results.
            _Friends = new List<User>();
            PlayerIdField.text = String.Empty;
            User.InvatedFriends(ShowUsers);
        }

        public void SearchFriend()
        {
            // Accepts exactly three groups of three letters or digits joined by dashes, e.g.
            // "ab1-CD2-ef3"; it is uppercased before the search, so "AB1-CD2-EF3" is what gets
            // looked up.
            Regex regex = new Regex("^[0-9A-Za-z]{3}-[0-9A-Za-z]{3}-[0-9A-Za-z]{3}$");
            if (regex.IsMatch(PlayerIdField.text))
            {
                string playerId = PlayerIdField.text.ToUpper();
                User.SearchFriend(playerId, ShowUser);
            }
            else
            {
                // A malformed id shows the same message as a search that finds nobody.
                ShowInfoText("t_no_user_found");
                Debug.Log("NOT VALID PLAYER ID");
            }
        }

        void Update()
        {
        }

        void DestroyObjects()
        {
            // Unity's Destroy takes effect at the end of the frame, so the old rows still exist
            // while new ones are created in the same frame.
            foreach (Transform child in FriendsHolder.transform)
            {
                Destroy(child.gameObject);
            }
        }

        void OnDisable()
        {
            DestroyObjects();
        }

        void RefreshFriendList()
        {
            // Keeps the first user per Identifier; because ShowUser inserts at index 0, a searched
            // user already in the list ends up at the top instead of appearing twice.
            _Friends = _Friends.GroupBy(p => p.Identifier).Select(g => g.First()).ToList();
            DestroyObjects();
            var rectTransform = FriendsHolder.GetComponent<RectTransform>();
            int i = 0;

            // Up to seven friends use the fixed 554 area; beyond that each friend adds 119, e.g.
            // 10 friends give 1190.
            _ScrollHeight = _AreaHeight;
            if (_Friends.Count > 7)
            {
                _ScrollHeight = _ItemHeight * _Friends.Count;
            }

            rectTransform.anchoredPosition = new Vector2(0, -_ScrollHeight);
            rectTransform.localPosition = new Vector2(0, -_ScrollHeight);
            rectTransform.sizeDelta = new Vector2(150f, _ScrollHeight);

            // Starts half a row above the top edge so the first subtraction centres row one half a
            // row below it; with height 1190 rows sit at y 535, 416, 297 and so on.
            Vector2 itemTransform = new Vector2(0f, _ScrollHeight / 2f + _ItemHeight / 2f);
            foreach (User u in _Friends)
            {
                // Users without an Identifier are skipped and use up neither a row position nor a
                // stripe index.
                if (String.IsNullOrEmpty(u.Identifier)) continue;
                itemTransform = new Vector2(itemTransform.x, itemTransform.y - _ItemHeight);
                Transform friendEntry = Instantiate(UserEntry, itemTransform, Quaternion.identity);
                // Passing false keeps the coordinates given to Instantiate as local positions
                // inside FriendsHolder.
                friendEntry.transform.SetParent(FriendsHolder, false);
                UserEntry entry = friendEntry.gameObject.GetComponent<UserEntry>();
                // The flag alternates per placed row, starting true for the first one.
                entry.SetUser(u, i % 2 == 0);
                friendEntry.gameObject.SetActive(true);
                i++;
            }
        }

        void ShowUsers(List<User> friends)
        {
            // An empty or null result only shows the hint text and leaves any rows already built.
            if (friends == null || friends.Count == 0)
            {
                ShowInfoText("t_add_friends_info");
            }
            else
            {
                _Friends.AddRange(friends);
                RefreshFriendList();
                HideInfoText();
            }
        }

        void ShowUser(User user, bool successfull)
        {
            // A failed request is checked first; only a successful request with no user counts as
            // "not found".
            if (!successfull) {
                UIController.ShowConnectionFailMenu();
            } else if (user == null)
            {
                ShowInfoText("t_no_user_found");
            }
            else
            {
                _Friends.Insert(0, user);
                RefreshFriendList();
                HideInfoText();
            }
        }

        public void ShowInfoText(string translationString)
        {
            TranslatedText text = InfoText.GetComponent<TranslatedText>();
            text.TranslationKey = translationString;
            text.Refresh();
            InfoText.gameObject.SetActive(true);
        }

        public void HideInfoText()
        {
            InfoText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Example: after "ABC-", a backspace to "ABC" has fewer dashes, so deleted is true and the
        /// last group gets no dash, giving "ABC"; without this the dash would reappear at once.
        /// </summary>
        public void OnPlayerIdChanged()
        {
            Regex dashRegex = new Regex(@"[-]");
            // Only removed dashes count as a deletion; removing a letter keeps the dash count and
            // reformats normally.
            bool deleted = dashRegex.Matches(PlayerIdField.text).Count < dashRegex.Matches(_PlayerId).Count;
            Regex regex = new Regex(@"[0-9A-Za-z]");
            string playerIdWithoutDash = String.Empty;
            // Strips everything but letters and digits, so pasted or mistyped separators are
            // dropped before regrouping.
            MatchCollection colection = regex.Matches(PlayerIdField.text);
            foreach (Match match in colection) {
                playerIdWithoutDash += match.Value;
            }

            _PlayerId = playerIdWithoutDash;
            Regex groupRegex = new Regex(@"[0-9A-Za-z]{3}");
            int offset = 3;
            var matches = groupRegex.Matches(playerIdWithoutDash);
            int groupNumber = 1;
            foreach (Match match in matches)
            {
                if (!(deleted && matches.Count == groupNumber)) {
                    // Each inserted dash shifts later positions by one, so the offset grows with
                    // every group: groups at 0 and 3 get dashes at 3 and 7, e.g. "ABCDEF" becomes
                    // "ABC-DEF-".
                    playerIdWithoutDash = playerIdWithoutDash.Insert(match.Index + offset, @"-");
                }
                PlayerIdField.MoveTextEnd(false);
                offset++;
                groupNumber++;
            }

            // A full id ends in a fourth dash after the third group, e.g. "ABC-DEF-GHI-", and
            // cutting to 11 characters gives "ABC-DEF-GHI".
            _PlayerId = playerIdWithoutDash.Truncate(11);
            PlayerIdField.text = _PlayerId;
        }

        public static void FriendRequest(User user)
        {
            // The result passed to the callback is ignored; the panel resets its field and reloads
            // the invited list from the server.
            User.SendFriendInvitation(user.Identifier, delegate(User result)
            {
                _AddFriendsController._Friends = new List<User>();
                _AddFriendsController.PlayerIdField.text = String.Empty;
                User.InvatedFriends(_AddFriendsController.ShowUsers);
            });
        }

        public void Invate()
        {
            InvateMenu.Open(null);
        }
    }
}
