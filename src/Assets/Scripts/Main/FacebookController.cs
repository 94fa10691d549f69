using Assets.Scripts.Model;
using SocialSignIn;
using UnityEngine;

namespace Assets.Scripts.Main
{
    /// <summary>
    /// Raised when the social connection state changes.
    /// </summary>
    public delegate void ConnectionChanged();

    /// <summary>
    /// Signs in through the social network and tells the server; connected once the server
    /// accepted the login.
    /// </summary>
    public class FacebookController : GenericSingletonClass<FacebookController>
    {
        public event ConnectionChanged ConnectionChanged;

        bool _Connected;

        public bool IsConnected()
        {
            return _Connected;
        }

        /// <summary>
        /// Needs the server authentication; ConnectionChanged is raised with the server's answer.
        /// </summary>
        public void FBConnect()
        {
            SocialSdk.LogIn(account =>
            {
                User.FacebookLogin(account.UserId, account.Email, successful =>
                {
                    _Connected = successful;
                    if (ConnectionChanged != null)
                    {
                        ConnectionChanged();
                    }
                });
            });
        }

        /// <summary>
        /// Invites through the social network with the player's friend link.
        /// </summary>
        public void Invite()
        {
            SocialSdk.AppInvite(ShareController.FriendLink(), sent => Debug.Log("Invite sent: " + sent));
        }
    }
}
