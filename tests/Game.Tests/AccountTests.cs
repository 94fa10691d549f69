using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Assets.Scripts.Main;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Job 9: the first start signs up (an id like ABC-123-XY9); after a restart the next online
        /// save refreshes the saved token (the old one is void) and reaches the same player.
        /// </summary>
        [Fact]
        public void FirstConnectionSignsUpAndLaterOnesRefreshTheToken()
        {
            using (var game = new TestGame(server: true).Start())
            {
                var id = SignUp(game, "Alice");
                Assert.Matches("^[0-9A-Z]{3}-[0-9A-Z]{3}-[0-9A-Z]{3}$", id);
                var first = AuthController.Token;

                game.Start();
                game.Click("UserInfoButton");
                game.Type("PlayerName", "Alicia");
                game.Until(() => Call(game, "friendSearch", first, "Identifier=" + id) == "401");
                game.Until(() => Call(game, "friendSearch", AuthController.Token, "Identifier=" + id).Contains("\"Alicia\""));
            }
        }

        /// <summary>
        /// Job 9: once the server no longer knows the token (401) the game drops it, signs up again
        /// with its id and the online save reaches the new server.
        /// </summary>
        [Fact]
        public void UnknownTokenIsDroppedAndTheGameSignsUpAgain()
        {
            using (var game = new TestGame(server: true).Start())
            {
                var id = SignUp(game, "Alice");
                var port = game.Server.Port;
                game.Server.Stop();
                game.Server = new Server.GameServer();
                game.Server.Start(port);

                game.Click("UserInfoButton");
                game.Type("PlayerName", "Bobby");
                var answered = System.DateTime.UtcNow.AddSeconds(1);
                game.Until(() => System.DateTime.UtcNow > answered);
                game.Type("PlayerName", "Carol");
                game.Until(() => Call(game, "friendSearch", AuthController.Token, "Identifier=" + id).Contains("\"Carol\""));
            }
        }

        /// <summary>
        /// Job 9/10: without a server (never signed up, or gone after signing up) the friend list
        /// shows the connection error and a search opens the connection-fail menu.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WithoutServerTheCallersGetTheirFailure(bool signedUp)
        {
            using (var game = new TestGame(server: signedUp).Start())
            {
                if (signedUp)
                {
                    SignUp(game, "Alice");
                    game.Server.Stop();
                }
                else
                {
                    CloseFirstStart(game, "Alice");
                }
                game.Click("UserInfoButton");
                Assert.Equal(signedUp ? UserController.Identifier : "???-???-???", TestGame.TextOf("PlayerId"));
                game.Click("OpenFriends");
                game.Until(() => TestGame.TextOf("FriendsInfo") == Text("t_connection_error_text_friends") + "\n" + Text("t_connection_error_text"));
                game.Click("OpenAddFriends");
                Keys(game, "abc123xyz");
                game.Click("Search");
                game.Until(() => TestGame.Active<Button>("ConnectionFailOk") != null);
            }
        }

        /// <summary>
        /// Job 10: an invitation from another player shows the notification icon and an accept row;
        /// accepted, the friend is listed with medals; unfriended, the list is empty on both sides.
        /// </summary>
        [Fact]
        public void InvitationIsSeenAcceptedListedWithMedalsAndUnfriended()
        {
            using (var game = new TestGame(server: true).Start())
            {
                var alice = SignUp(game, "Alice");
                var bob = Player(game, "Bob", "[{\"HasBronze\":true,\"HasSilver\":true},{\"HasBronze\":true}]");
                Call(game, "friendInvitation", bob.Token, "Identifier=" + alice);

                game.Start();
                game.Until(() => TestGame.Active<Image>("NotificationIcon") != null);
                game.Click("UserInfoButton");
                game.Click("OpenFriends");
                game.Until(() => TestGame.Active<Button>("Accept") != null);
                Assert.Equal("Bob", TestGame.TextOf("Player"));
                game.Click("Accept");
                game.Until(() => TestGame.TextOf("SilverMedals") == "1");
                Assert.Equal(("2", "0"), (TestGame.TextOf("BronzeMedals"), TestGame.TextOf("GoldMedals")));
                Assert.Null(TestGame.Active<Image>("NotificationIcon"));
                Assert.Contains("\"Alice\"", Call(game, "friendList", bob.Token, ""));

                game.Click("Unfriend");
                game.Until(() => TestGame.TextOf("FriendsInfo") == Text("t_friend_list_info"));
                Assert.Null(TestGame.Active<Button>("Unfriend"));
                Assert.Equal("[]", Call(game, "friendList", bob.Token, ""));
            }
        }

        /// <summary>
        /// Job 10: the id field formats itself, a malformed or unknown id finds no one, a found
        /// player can be invited and then shows as invited (pending, cancel) in the list.
        /// </summary>
        [Fact]
        public void AddFriendFormatsSearchesAndInvites()
        {
            using (var game = new TestGame(server: true).Start())
            {
                SignUp(game, "Alice");
                var bob = Player(game, "Bob", "[]");
                game.Click("UserInfoButton");
                game.Click("OpenAddFriends");
                game.Until(() => TestGame.TextOf("AddFriendsInfo") == Text("t_add_friends_info"));

                Keys(game, "zzz9999zzz");
                Assert.Equal("zzz-999-9zz", TestGame.Active<InputField>("PlayerIdInput").text);
                game.Click("Search");
                game.Until(() => TestGame.TextOf("AddFriendsInfo") == Text("t_no_user_found"));

                Keys(game, bob.Id.Replace("-", "").ToLower());
                game.Click("Search");
                game.Until(() => TestGame.TextOf("Player") == "Bob" && TestGame.Active<Button>("SendRequest") != null);
                Assert.Null(TestGame.Active<Text>("AddFriendsInfo"));
                game.Click("SendRequest");
                game.Until(() => TestGame.Active<Text>("Pending") != null && TestGame.Active<Button>("AbortRequest") != null);
                Assert.Contains("\"Invated\":true", Call(game, "friendList", bob.Token, ""));

                Keys(game, "ab1");
                game.Click("Search");
                game.Until(() => TestGame.TextOf("AddFriendsInfo") == Text("t_no_user_found"));
            }
        }

        /// <summary>
        /// Enters the name on the first start, closes the greeting and waits for the sign-up.
        /// </summary>
        static string SignUp(TestGame game, string name)
        {
            CloseFirstStart(game, name);
            game.Until(() => UserController.Identifier != null && AuthController.Token != null);
            return UserController.Identifier;
        }

        static void CloseFirstStart(TestGame game, string name)
        {
            game.Type("NameInput", name);
            game.Click("NameOk");
            game.Run(3);
            game.Click("BirdMessageOk");
            game.Run(1);
            game.Click("LevelClose");
        }

        /// <summary>
        /// A second player made on the server directly: signs up, saves its levels and name.
        /// </summary>
        static (string Token, string Id) Player(TestGame game, string name, string levels)
        {
            var token = JsonDocument.Parse(Call(game, "signup", null, "{}")).RootElement.GetProperty("token").GetString();
            Call(game, "saveLevels", token, levels);
            var user = JsonDocument.Parse(Call(game, "saveUser", token, "{\"Name\":\"" + name + "\"}"));
            return (token, user.RootElement.GetProperty("Identifier").GetString());
        }

        /// <summary>
        /// Posts to the server stand-in; the answer's body, or its status code when that is not 200.
        /// </summary>
        internal static string Call(TestGame game, string service, string token, string body)
        {
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, game.Server.BaseUrl + "/" + service) { Content = new StringContent(body, Encoding.UTF8) };
                if (token != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                var response = http.Send(request);
                return (int)response.StatusCode == 200 ? response.Content.ReadAsStringAsync().Result : ((int)response.StatusCode).ToString();
            }
        }

        /// <summary>
        /// Types into the player id field one key at a time after clearing it.
        /// </summary>
        static void Keys(TestGame game, string keys)
        {
            var field = TestGame.Active<InputField>("PlayerIdInput");
            field.text = "";
            foreach (var key in keys)
            {
                field.text += key;
            }
            game.Run(Example.Host.FrameTime);
        }

        internal static string Text(string key)
        {
            return LanguageController.Instance.GetLocalizedValue(key);
        }
    }
}
