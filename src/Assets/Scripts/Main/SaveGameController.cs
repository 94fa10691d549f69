using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Main
{
    /// <summary>
    /// Keeps each kind of save data in its own file under DataPath, JSON-encoded and encrypted.
    /// Online saves also send the user and the levels to the server, connecting first when needed;
    /// the server's answer gives the player's identifier and server version.
    /// </summary>
    public class SaveGameController
    {
        const string PassPhrase = "s4ve-g4me-d4ta";

        static string _DataPath;
        static string _ConnectedToken;
        static List<Action> _Waiting;
        static float _AuthStarted;

        public static SaveGameController Instance { get; } = new SaveGameController();

        /// <summary>
        /// Folder of the save files; Application.persistentDataPath unless set.
        /// </summary>
        public static string DataPath
        {
            get { return _DataPath ?? Application.persistentDataPath; }
            set { _DataPath = value; }
        }

        public void SaveConnect(Auth auth, bool online)
        {
            Save("Auth", auth);
        }

        public Auth LoadConnect()
        {
            return Load<Auth>("Auth");
        }

        public void SaveGameInfo(GameInfo gameInfo)
        {
            Save("GameInfo", gameInfo);
        }

        public GameInfo LoadGameInfo()
        {
            return Load<GameInfo>("GameInfo");
        }

        public void SaveUser(User user, bool online)
        {
            Save("User", user);
            if (online)
            {
                SendOnline("saveUser", user);
            }
        }

        public User LoadUser()
        {
            return Load<User>("User");
        }

        /// <summary>
        /// Replaces the saved entry of the same world and number.
        /// </summary>
        public void SaveLevel(Level level)
        {
            var levels = LoadLevels() ?? new List<Level>();
            levels.RemoveAll(l => l.World == level.World && l.LevelNumber == level.LevelNumber);
            levels.Add(level);
            SaveLevels(levels, false);
        }

        public List<Level> LoadLevels()
        {
            return Load<List<Level>>("Levels");
        }

        public void SaveLevels(List<Level> levels, bool online)
        {
            Save("Levels", levels);
            if (online)
            {
                SendOnline("saveLevels", levels);
            }
        }

        public void SaveAchievement(Achievement achievement)
        {
            Save("Achievement", achievement);
        }

        public Achievement LoadAchievement()
        {
            return Load<Achievement>("Achievement");
        }

        static void Save(string kind, object model)
        {
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(Path.Combine(DataPath, kind + ".sav"), Encrypt.EncryptString(Tiny.Json.Encode(model), PassPhrase));
        }

        static T Load<T>(string kind)
        {
            var path = Path.Combine(DataPath, kind + ".sav");
            if (!File.Exists(path))
            {
                return default(T);
            }
            return Tiny.Json.Decode<T>(Encrypt.DecryptString(File.ReadAllText(path), PassPhrase));
        }

        /// <summary>
        /// Sends at once while the current token has been confirmed this session; otherwise the
        /// send waits for AuthController.Auth (sign-up or token refresh) and is dropped if it fails.
        /// A scene switch drops pending requests unanswered (ConnectorController.KillAll), so a
        /// wait without an answer after two seconds starts the auth again.
        /// </summary>
        static void SendOnline(string service, object model)
        {
            var json = Tiny.Json.Encode(model);
            Action send = () => ConnectorController.Instance.JsonRequest(service, json, OnlineSaved);
            if (AuthController.Token != null && AuthController.Token == _ConnectedToken)
            {
                send();
                return;
            }
            if (_Waiting != null && Time.realtimeSinceStartup - _AuthStarted < 2)
            {
                _Waiting.Add(send);
                return;
            }
            // Only the answer to the latest auth sends what waits.
            var waiting = _Waiting = new List<Action>(_Waiting ?? new List<Action>()) { send };
            _AuthStarted = Time.realtimeSinceStartup;
            AuthController.Auth((successful, response) =>
            {
                if (waiting != _Waiting)
                {
                    return;
                }
                _Waiting = null;
                if (successful)
                {
                    _ConnectedToken = AuthController.Token;
                    waiting.ForEach(action => action());
                }
            });
        }

        static void OnlineSaved(ConnectionHelper connection)
        {
            if (!connection.Successful || connection.Response == null)
            {
                // After a 401 the next online save connects again (and signs up anew).
                if (connection.ErrorMessage == "unauthorized")
                {
                    _ConnectedToken = null;
                }
                return;
            }
            var user = Tiny.Json.Decode<User>(connection.Response.DataAsText);
            if (user == null || string.IsNullOrEmpty(user.Identifier))
            {
                return;
            }
            UserController.Identifier = user.Identifier;
            UserController.ServerVersion = user.ServerVersion;
            UserController.Save(false);
        }
    }
}
