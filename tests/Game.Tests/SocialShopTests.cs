using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Highscore;
using Assets.Scripts.Highscore.Ads;
using Assets.Scripts.Main;
using InAppStore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 10 (invites, links), 11, 12 and 13: social sign-in, sharing and friend links, the
    /// shop and the ads, driven through the example's scenes.
    /// </summary>
    public class SocialShopTests
    {
        /// <summary>Job 11: connect signs in, tells the server, and the profile follows the event; without a server it stays disconnected.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SocialConnectTellsTheServerAndTheProfileFollows(bool server)
        {
            using (var game = new TestGame(server).Start())
            {
                EnterName(game);
                game.Click("UserInfoButton");
                Assert.Equal(AccountTests.Text("t_disconnected"), Label("Connect"));
                var changes = 0;
                FacebookController.Instance.ConnectionChanged += () => changes++;
                game.Click("Connect");
                game.Until(() => changes > 0);
                Assert.Equal(server, FacebookController.Instance.IsConnected());
                Assert.Equal(AccountTests.Text(server ? "t_connected" : "t_disconnected"), Label("Connect"));
            }
        }

        /// <summary>Job 10: the invite menu hands the player's friend link to the social network or the platform, then closes.</summary>
        [Theory]
        [InlineData("InviteSocial")]
        [InlineData("InviteLink")]
        public void InviteHandsOnTheFriendLink(string button)
        {
            var log = EngineHost.Log;
            var url = EngineHost.UrlOpened;
            var lines = new List<string>();
            try
            {
                using (var game = new TestGame(server: true).Start())
                {
                    EnterName(game);
                    EngineHost.Log = EngineHost.UrlOpened = lines.Add;
                    game.Click("UserInfoButton");
                    game.Click("OpenAddFriends");
                    game.Click("Invite");
                    game.Click(button);
                    game.Run(0.1f);
                    Assert.Contains(lines, l => l.Contains(GameController.MathyUrl + "?friend=" + UserController.Identifier));
                    Assert.Null(TestGame.Active<Button>(button));
                }
            }
            finally
            {
                EngineHost.Log = log;
                EngineHost.UrlOpened = url;
            }
        }

        /// <summary>Job 10: a friend link that opens the game sets DeeplinkFriend and the world sends that friend the invitation.</summary>
        [Fact]
        public void FriendLinkSendsTheInvitation()
        {
            using (var game = new TestGame(server: true).Start())
            {
                const string friend = "BOB-123-XYZ";
                var token = AccountTests.Call(game, "signup", null, "{\"Identifier\":\"" + friend + "\"}").Split('"')[3];
                AccountTests.Call(game, "saveUser", token, "{\"Name\":\"Bob\"}");
                EnterName(game);
                ShareController.OnDeepLinkActivated(GameController.MathyUrl + "?friend=" + friend);
                Assert.Equal(friend, GameController.DeeplinkFriend);
                game.Until(() => TestGame.Active<Button>("InfoOk") != null);
                Assert.Contains("Bob", TestGame.TextOf("Message"));
                Assert.Null(GameController.DeeplinkFriend);
                var requests = AccountTests.Call(game, "friendList", token, "");
                Assert.Contains("\"Identifier\":\"" + UserController.Identifier + "\"", requests);
                Assert.Contains("\"Invated\":true", requests);
            }
        }

        /// <summary>Job 12: the shop shows the store's prices; a purchase the store does not pay changes nothing and shows the connection-fail menu.</summary>
        [Theory]
        [InlineData("Diamonds800")]
        [InlineData("NoAds")]
        public void UnpaidPurchaseShowsConnectionFail(string button)
        {
            using (var game = new TestGame().Start())
            {
                EnterName(game);
                var diamonds = GameController.Diamonds;
                game.Click("Shop");
                foreach (var (name, id) in button == "NoAds" ? new[] { ("Diamonds40", "diamonds40"), ("Diamonds200", "diamonds200"), ("Diamonds400", "damonds400"), ("Diamonds800", "damonds800"), ("NoAds", "noads") } : new (string, string)[0])
                {
                    Assert.Equal(StoreService.GetPrice(id), Label(name));
                }
                game.Click(button);
                game.Run(0.1f);
                Assert.NotNull(TestGame.Active<Button>("ConnectionFailOk"));
                Assert.Equal(diamonds, GameController.Diamonds);
                Assert.False(GameController.NoAds);
            }
        }

        /// <summary>Job 12: a paid purchase or a restore adds the diamonds or removes the ads, kept after a restart, where the owned no-ads item hides.</summary>
        [Theory]
        [InlineData("Diamonds400", 400)]
        [InlineData("NoAds", 0)]
        [InlineData("Restore", 0)]
        public void StoreAnswerIsKeptAfterRestart(string button, int added)
        {
            var platform = EngineHost.Platform;
            try
            {
                using (var game = new TestGame().Start())
                {
                    EnterName(game);
                    var diamonds = GameController.Diamonds;
                    EngineHost.Platform = RuntimePlatform.IPhonePlayer;
                    game.Click("Shop");
                    StoreService.SetTestAnswers(button != "Restore", "noads");
                    game.Click(button);
                    game.Run(0.1f);
                    Assert.Null(TestGame.Active<Button>("ConnectionFailOk"));

                    game.Start();
                    Assert.Equal(diamonds + added, GameController.Diamonds);
                    Assert.Equal(added == 0, GameController.NoAds);
                    game.Click("Shop");
                    Assert.Equal(added == 0, TestGame.Active<Button>("NoAds") == null);
                }
            }
            finally
            {
                StoreService.SetTestAnswers(false);
                EngineHost.Platform = platform;
            }
        }

        /// <summary>Job 13: the pause menu shows a banner unless ads are removed, and the free revive goes through the rewarded video (or at once without ads).</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PauseMenuBannerAndFreeReviveFollowNoAds(bool noAds)
        {
            using (var game = new TestGame().Start())
            {
                EnterName(game);
                GameController.NoAds = noAds;
                PlayUntilPauseMenu(game);
                Assert.Equal(!noAds, TestGame.Find<Banner>() != null);
                game.Click("ReviveFree");
                game.Run(1);
                Assert.Null(TestGame.Active<Button>("ReviveFree"));
                Assert.Null(TestGame.Find<Banner>());
                Assert.Equal(3, Live.CurrentLives);
            }
        }

        /// <summary>First start: enters a name (with a server, until it brought the identifier) and closes the greeting.</summary>
        static void EnterName(TestGame game)
        {
            game.Type("NameInput", "Alice");
            game.Click("NameOk");
            if (game.Server != null)
            {
                game.Until(() => UserController.Identifier != null);
            }
            game.Run(1);
            if (TestGame.Active<Button>("BirdMessageOk") != null)
            {
                game.Click("BirdMessageOk");
            }
        }

        /// <summary>Opens the first level, shoots one right answer, then lets the bird fall until the pause menu shows.</summary>
        static void PlayUntilPauseMenu(TestGame game)
        {
            game.Until(() => TestGame.Active<Button>("Play") != null);
            game.Click("Play");
            game.Until(() => TestGame.Active<Button>("BirdMessageNext") != null);
            game.Click("BirdMessageNext");
            SaveTests.Touch(game, 0);
            SaveTests.Touch(game, 1);
            game.Run(2.25f);
            var answer = UnityEngine.Object.FindObjectsOfType<MathButton>().First(b => PlayTests.TaskOf(b).IsCorrectTask);
            game.Click(answer.name);
            game.Until(() => ScoreController.CurrentScore == 1, 3);
            game.Until(() => TestGame.Active<Button>("BirdMessageNext") != null || TestGame.Active<Button>("ReviveFree") != null, 30);
            if (TestGame.Active<Button>("BirdMessageNext") != null)
            {
                game.Click("BirdMessageNext");
            }
            Assert.NotNull(TestGame.Active<Button>("ReviveFree"));
        }

        static string Label(string button)
        {
            return TestGame.Active<Button>(button).GetComponentInChildren<Text>().text;
        }
    }
}
