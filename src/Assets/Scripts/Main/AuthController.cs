/*
 * Keeps the server bearer token in a static field, restoring it from saved data when empty. It
 * gets a token by one of three server calls: a POST to token when one is already known, signup
 * with the local user identifier when none is, or signin with given user data. All three replies
 * go through AuthCompleted, which decodes the token, stores and saves it, and reports success and
 * the decoded response to the caller's callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Main
{
    class AuthController
    {
        public static string Token;

        public static bool IsAuthentificated()
        {
            if (string.IsNullOrEmpty(Token))
            {
                // Saved data is read only while no token is held in memory.
                Load();
            }

            return !string.IsNullOrEmpty(Token);

        }

        public static void Auth(Action<bool, TokenResponse> callback)
        {
            if (IsAuthentificated())
            {
                var postValues = new Dictionary<string, string>();
                // The form is empty; the request is tied to the current token by the Authorization
                // header that ConnectorController adds when a token exists.
                ConnectorController.Instance.PostRequest("token", postValues,
                connection =>
                {
                    AuthCompleted(connection, callback);
                });
            }
            else
            {
                SignUp(callback);
            }
        }

        public static void SignIn(User user, Action<bool, TokenResponse> callback)
        {
            var jsonString = Tiny.Json.Encode(user);
            ConnectorController.Instance.JsonRequest("signin", jsonString, 
            connection =>
            {
                AuthCompleted(connection, callback);
            });
        }

        public static void SignUp(Action<bool, TokenResponse> callback)
        {
            var jsonString = Tiny.Json.Encode(new User { Identifier = UserController.Identifier });
            ConnectorController.Instance.JsonRequest("signup", jsonString, 
            connection =>
            {
                AuthCompleted(connection, callback);
            });
        }


        static void AuthCompleted(ConnectionHelper connection, Action<bool, TokenResponse> callback)
        {

            var success = false;
            var response = new TokenResponse();

            if (connection.Successful && connection.Response != null)
            {
                // A null decode result is replaced by a response carrying its own error text, so
                // the callback gets a non-null response.
                response = Tiny.Json.Decode<TokenResponse>(connection.Response.DataAsText);

                if(response == null)
                {
                    response = new TokenResponse();
                    response.error = "Response not decodable";
                } 
                else if (string.IsNullOrEmpty(response.error) && !string.IsNullOrEmpty(response.token))
                {
                    // A reply counts as success only when it has no error and a non-empty token.
                    Token = response.token;
                    success = true;
                    Save();
                    Debug.Log("Connected");
                }
                else
                {
                    Debug.Log(response.error);
                }

                callback(success, response);
                Save();
            }
            else
            {
                response.error = connection.ErrorMessage;

                // An unauthorized reply discards the stored token and runs Auth again, which signs
                // up when no token is found; the same callback is passed on, so it fires when the
                // retry finishes.
                if (connection.ErrorMessage == "unauthorized")
                {
                    Token = null;
                    Save();
                    Auth(callback);
                }
                else
                {
                    if (callback != null)
                    {
                        callback(false, response);
                    }
                }
                Debug.Log(response.error);
            }
        }

        static void Save()
        {
            // Skipped when no GameController is alive, so nothing is written before the controller
            // exists or after it is destroyed.
            if (!GameController.Controller)
            {
                return;
            }

            SaveGameController.Instance.SaveConnect(GetSaveData(), false);
        }

        static Auth GetSaveData()
        {
            return new Auth { Token = Token };
        }

        static void Load()
        {
            UserController.Load();
            var save = SaveGameController.Instance.LoadConnect();

            if (save == null)
            {
                return;
            }

            Token = save.Token;
        }

        public class TokenResponse : Response
        {
            public string token { get; set; }
        }
    }
}
