using System;
using System.Web;
using UnityEngine;

namespace Assets.Scripts.Main
{
    /// <summary>
    /// Shares a link to the game that carries the player's identifier, and takes a friend's
    /// identifier from such a link when it opens the game.
    /// </summary>
    public class ShareController : GenericSingletonClass<ShareController>
    {
        const string FriendParameter = "friend";

        /// <summary>
        /// The game's site with the player's identifier, e.g. "...example/?friend=ABC-DEF-GHI".
        /// </summary>
        public static string FriendLink()
        {
            return GameController.MathyUrl + "?" + FriendParameter + "=" + Uri.EscapeDataString(UserController.Identifier ?? string.Empty);
        }

        /// <summary>
        /// Hands the friend link to the platform.
        /// </summary>
        public void Share()
        {
            Application.OpenURL(FriendLink());
        }

        /// <summary>
        /// The host calls this when a link opens the game: a friend's identifier in it goes to
        /// GameController.DeeplinkFriend, and the world then sends that friend an invitation.
        /// </summary>
        public static void OnDeepLinkActivated(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return;
            }
            var friend = HttpUtility.ParseQueryString(uri.Query)[FriendParameter];
            if (!string.IsNullOrEmpty(friend))
            {
                GameController.DeeplinkFriend = friend;
            }
        }
    }
}
