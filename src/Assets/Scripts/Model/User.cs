/*
 * Holds a user record as decoded from server JSON, together with static helpers for friend and
 * login requests. Each helper first checks AuthController.IsAuthentificated, and if that fails it
 * calls the callback at once with null or false. Otherwise it sends a request through
 * ConnectorController, whose completion lambda hands the connection to the matching Completed
 * method. That method decodes the response text with Tiny.Json and invokes the callback. The
 * failure results differ by method: a list, null, or a blank User. CheckFriendRequests builds on
 * GetFriends.
 */
using Assets.Scripts.Main;
using Assets.Scripts.World;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Model
{
    [Serializable]
    public class User : Model
    {
        /// <summary>
        /// Gets or sets the name.
        /// do not use Username, as tiny-oauth overwrites default property belonging to User base class
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Name;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier;

        /// <summary>
        /// Gets or sets the avatar.
        /// </summary>
        /// <value>
        /// The avatar.
        /// </value>
        public string Avatar;

        /// <summary>
        /// Read per friend in CheckFriendRequests; a single true is enough to trigger the
        /// notification.
        /// </summary>
        public bool Invated;

        /// <summary>
        /// The number of bronze medals.
        /// </summary>
        public int MedalsBronze;

        /// <summary>
        /// The number of silver medals.
        /// </summary>
        public int MedalsSilver;

        /// <summary>
        /// The number of gold medals.
        /// </summary>
        public int MedalsGold;

        /// <summary>
        /// UserController.GetSaveData fills Diamonds and NoAds from GameController before saving.
        /// </summary>
        public int Diamonds;

        public bool NoAds;

        public bool HasFriendRequests;

        public static void SearchFriend(string playerId)
        {
            
        }



        /// <summary>
        /// The successful flag is ignored here. The notification is only ever shown with true and
        /// is never cleared by this method.
        /// </summary>
        public static void CheckFriendRequests()
        {
            GetFriends((friends, successful) =>
            {
                // Friends is null only when the user is unauthenticated or the body decodes to
                // nothing. A failed request yields an empty list, so Any returns false.
                if (friends != null)
                {
                    if (friends.Any(f => f.Invated))
                    {
                        UIController.ShowUserInfoNotification(true);
                    }
                }
            });
        }

        public static void GetFriends(Action<List<User>, bool> callback)
        {
            if (!AuthController.IsAuthentificated())
            {
                // The callback runs synchronously, before any request is made.
                callback(null, false);
                return;
            }
            // No parameters are sent; the server identifies the caller itself.
            ConnectorController.Instance.GetRequest("friendList", new Dictionary<string, string>(),
                connection => { GetFriendsCompleted(connection, callback); });
        }
        public static void GetFriendsCompleted(ConnectionHelper connection, Action<List<User>, bool> callback)
        {
            // Starts as an empty list so that a failed request reports no friends instead of null.
            // Decode still returns null for empty response text.
            var model = new List<User>();
            if (connection.Successful && (connection.Response != null))
            {
                model = Tiny.Json.Decode<List<User>>(connection.Response.DataAsText);
            }
            // The success flag is passed on even when the response body was missing.
            callback(model, connection.Successful);
        }

        public static void SearchFriend(string playerId, Action<User, bool> callback)
        {
            if (!AuthController.IsAuthentificated())
            {
                callback(null, false);
                return;
            }
            var values = new Dictionary<string, string>();
            // The player id travels under the key "Identifier", and the other friend calls use the
            // same key.
            values.Add("Identifier", playerId);
            ConnectorController.Instance.GetRequest("friendSearch", values,
                connection => { SearchFriendCompleted(connection, callback); });
        }
        public static void SearchFriendCompleted(ConnectionHelper connection, Action<User, bool> callback)
        {
            // Null on failure, so the callback receives (null, false) whether the request failed
            // or the user is not authenticated.
            User model = null;
            if (connection.Successful && (connection.Response != null))
            {
                model = Tiny.Json.Decode<User>(connection.Response.DataAsText);
            }
            callback(model, connection.Successful);
        }

        public static void InvatedFriends(Action<List<User>> callback)
        {
            if (!AuthController.IsAuthentificated())
            {
                callback(null);
                return;
            }
            var values = new Dictionary<string, string>();
            ConnectorController.Instance.GetRequest("friendInvitedList", values,
                connection => { InvatedFriendsCompleted(connection, callback); });
        }
        public static void InvatedFriendsCompleted(ConnectionHelper connection, Action<List<User>> callback)
        {
            // Null on failure. This callback has no success flag, so null is the only sign of
            // failure.
            List<User> model = null;
            if (connection.Successful && (connection.Response != null))
            {
                model = Tiny.Json.Decode<List<User>>(connection.Response.DataAsText);
            }
            callback(model);
        }

        public static void SendFriendInvitation(string playerId, Action<User> callback)
        {
            if (!AuthController.IsAuthentificated())
            {
                callback(null);
                return;
            }
            var values = new Dictionary<string, string>();
            values.Add("Identifier", playerId);
            // Changes on the server go through PostRequest, while reads use GetRequest.
            ConnectorController.Instance.PostRequest("friendInvitation", values,
                connection => { SendFriendInvitationCompleted(connection, callback); });
        }
        public static void SendFriendInvitationCompleted(ConnectionHelper connection, Action<User> callback)
        {
            // On a failed request this is a blank User with default fields, not null, so only the
            // unauthenticated path gives null. DeleteFriendCompleted and AcceptFriendCompleted
            // behave the same way.
            User model = new User();
            if (connection.Successful && (connection.Response != null))
            {
                model = Tiny.Json.Decode<User>(connection.Response.DataAsText);
            }
            callback(model);
        }

        public static void DeleteFriend(string playerId, Action<User> callback)
        {
            if (!AuthController.IsAuthentificated())
            {
                callback(null);
                return;
            }
            var values = new Dictionary<string, string>();
            values.Add("Identifier", playerId);
            ConnectorController.Instance.PostRequest("deleteFriend", values,
                connection => { DeleteFriendCompleted(connection, callback); });
        }
        public static void DeleteFriendCompleted(ConnectionHelper connection, Action<User> callback)
        {
            User model = new User();
            if (connection.Successful && (connection.Response != null))
            {
                model = Tiny.Json.Decode<User>(connection.Response.DataAsText);
            }
            callback(model);
        }

        public static void AcceptFriend(string playerId, Action<User> callback)
        {
            if (!AuthController.IsAuthentificated())
            {
                callback(null);
                return;
            }
            var values = new Dictionary<string, string>();
            values.Add("Identifier", playerId);
            ConnectorController.Instance.PostRequest("acceptFriendInvitation", values,
                connection => { AcceptFriendCompleted(connection, callback); });
        }
        public static void AcceptFriendCompleted(ConnectionHelper connection, Action<User> callback)
        {
            User model = new User();
            if (connection.Successful && (connection.Response != null))
            {
                model = Tiny.Json.Decode<User>(connection.Response.DataAsText);
            }
            callback(model);
        }

        /// <summary>
        /// Requires an existing authenticated session, then sends FBUserId and EMail.
        /// </summary>
        public static void FacebookLogin(string fbuserId, string email, Action<bool> callback)
        {
            if (!AuthController.IsAuthentificated())
            {
                callback(false);
                return;
            }
            var values = new Dictionary<string, string>();
            values.Add("FBUserId", fbuserId);
            values.Add("EMail", email);
            ConnectorController.Instance.PostRequest("facebookLogin", values,
                connection => { FacebookLoginCompleted(connection, callback); });
        }
        public static void FacebookLoginCompleted(ConnectionHelper connection, Action<bool> callback)
        {
            bool model = false;
            // Only a response body of exactly "true" counts; "True", padded text or any other body
            // gives false.
            if (connection.Successful && (connection.Response != null) && connection.Response.DataAsText == "true")
            {
                model = true;
            }
            callback(model);
        }

    }



}
