/*
 * Draws one row of a user list for friend requests. SetUser stores the user, shows the name,
 * colours the row by parity, and shows either the send button or the pending marker with an abort
 * button, depending on whether an invitation is out. OnEnable fetches the background image and
 * parses the two shades. If SetUser runs before the row is enabled, the shades are still the
 * default transparent colours. Aborting removes the row only after the removal reports success.
 */
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World
{
    public class UserEntry : MonoBehaviour
    {


        public Text PlayerText;

        public GameObject Pending;

        public GameObject SendFriendRequestButton;

        public GameObject AbortFriendRequestButton;

        public Image Avatar;
        public Image Background;

        public bool IsEven;
        public bool IsInvated;

        public int Transparent;

        private User _User;

        private Color Even;
        private Color Odd;

        public void SetUser(User user, bool even)
        {
            _User = user;
            PlayerText.text = _User.Name;
            IsInvated = user.Invated;
            IsEven = even;
            SetBackgroundColor();
            // An invited user gets the pending marker and the abort button; anyone else gets the
            // send button.
            if (user.Invated)
            {
                Pending.SetActive(true);
                SendFriendRequestButton.SetActive(false);
                AbortFriendRequestButton.SetActive(true);
            }
            else
            {
                Pending.SetActive(false);
                SendFriendRequestButton.SetActive(true);
                AbortFriendRequestButton.SetActive(false);
            }
            
        }

       public void SetBackgroundColor()
        {
            if (IsEven)
            {
                Background.color = Even;
            }
            else
            {
                Background.color = Odd;
            }
        }

        // Use this for initialization
        void OnEnable()
        {
            Background = GetComponent<Image>();
            ColorUtility.TryParseHtmlString("#f5eed1", out Even);
            ColorUtility.TryParseHtmlString("#e9d9af", out Odd);
        }


        // Update is called once per frame
        void Update()
        {

        }

        public void FriendRequest()
        {
            // The buttons are not switched here; the pending state appears only when SetUser runs
            // again.
            AddFriendsController.FriendRequest(_User);
        }

        public void AbortRequest()
        {
            // Withdraws the request through Unfriend. The row is destroyed only when removed is
            // true; otherwise it stays as it was.
            FriendsController.Unfriend(_User, removed =>
                                              {
                                                  if (removed)
                                                  {
                                                      Destroy(gameObject);
                                                  }
                                              });
            
        }

       
    }
}
