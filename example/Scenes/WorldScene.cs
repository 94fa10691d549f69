/*
 * Builds the World scene as a tree of GameObjects. Menus first creates the UI object with its
 * UIController and every menu, wiring each button to a method of its menu and each menu into a
 * UIController field. Levels then lays out four worlds of LevelController objects under one Levels
 * object, taking each level's task settings from Kind. Build adds the bird, the camera and the
 * WorldController last. With and AddComponent calls return the GameObject so calls chain, and the
 * out variants hand back the new component for later wiring.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Highscore;
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Main.UI;
using Assets.Scripts.World;
using Assets.Scripts.World.Menus;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Scripts.Highscore.MathTasks.MathTask.TaskMode;
using static Assets.Scripts.Highscore.MathTasks.MathTask.TaskType;
using static Assets.Scripts.Highscore.Pipe.TypeOfPipe;
using static Assets.Scripts.World.LevelController.TypeOfWorld;
using static Example.Build;

namespace Example.Scenes
{
    /// <summary>
    /// "World": the map with the levels of four worlds, the bird, the camera and the menus of
    /// UIController, their buttons calling the menus' methods.
    /// </summary>
    public static class WorldScene
    {
        public static void Build()
        {
            Menus();
            Levels();
            // The bird starts at (-28, -6), the spot of Addition level 1, the only level open at
            // first; its SpriteSheetAnimator comes out as skin so the PlayerController can be
            // given it on the next line.
            var bird = Obj("Player").At(-28, -6).With<SpriteRenderer>().With<Animator>().With<SpriteSheetAnimator>(out var skin);
            bird.With<PlayerController>(p => p.SpriteSheet = skin);
            // The MainCamera tag is what Camera.main looks for; an orthographic size of 5 shows 10
            // world units from top to bottom.
            Obj("Main Camera").Tag("MainCamera").At(0, 0, -10).With<Camera>(c =>
            {
                c.orthographic = true;
                c.orthographicSize = 5;
            }).With<CameraDragMove>();
            Obj("WorldController").With<WorldController>();
        }

        /// <summary>
        /// Levels 1-9 teach one task type each: (types, modes, pipes that can carry them). Level 9
        /// runs through a times table where the world has one, else mixes the pipes.
        /// </summary>
        static (MathTask.TaskType[], MathTask.TaskMode[], Pipe.TypeOfPipe[]) Kind(LevelController.TypeOfWorld world, int n)
        {
            // Levels 1 to 8 take the same settings in every world; the combined world has only 3
            // levels, so it uses just cases 1 to 3.
            switch (n)
            {
                case 1: return (new[] { Normal }, new[] { PipeIsTask }, new[] { PipeOne });
                case 2: return (new[] { Questionmark }, new[] { PipeIsTask }, new[] { PipeOneX });
                case 3: return (new[] { Operator }, new[] { PipeIsTask }, new[] { PipeOneX, PipeOneXL });
                case 4: return (new[] { Greatest }, new[] { PipeIsTask }, new[] { PipeTwo });
                case 5: return (new[] { Smallest }, new[] { PipeIsTask }, new[] { PipeThree });
                case 6: return (new[] { SameResult }, new[] { PipeIsTask, ButtonIsTask }, new[] { PipeOne, PipeTwo });
                case 7: return (new[] { CorrectOrWrong }, new[] { PipeIsTask }, new[] { PipeOneX, PipeOneXL });
                case 8: return (new[] { LastResult }, new[] { ButtonIsTask }, new[] { PipeTwo });
            }
            // Reached only for n of 9 or more, which with the counts in Levels means level 9 of
            // Addition and of Multiplication. Addition 9 mixes Normal tasks over both modes and
            // all three pipes, while Multiplication 9 is a Run on buttons with PipeThree.
            return world == Multiplication
                ? (new[] { Run }, new[] { ButtonIsTask }, new[] { PipeThree })
                : (new[] { Normal }, new[] { PipeIsTask, ButtonIsTask }, new[] { PipeOne, PipeTwo, PipeThree });
        }

        /// <summary>
        /// Addition 1-9 (level 1 open), Subtraction 1-8 after Addition 2, the combined world after
        /// Addition 9 and Subtraction 8, Multiplication after it; each level needs bronze on the one
        /// before.
        /// </summary>
        static void Levels()
        {
            // Each World call places its levels in a row from (x, y). Addition runs from x = -28
            // to 0 around y = -6, so the combined world starts 6 units further right at x = 6.
            // Subtraction lies above at y = 6 and Multiplication at y = 11, both starting at x =
            // -28.
            var levels = Obj("Levels").With<LevelsController>();
            // Level 0 of Addition is not built here; Addition 1 is opened through IsUnlocked
            // instead.
            World(levels, Addition, 9, Addition, 0, -28, -6);
            World(levels, Subtraction, 8, Addition, 2, -28, 6);
            World(levels, AdditionSubtraction, 3, Addition, 9, 6, 0);
            World(levels, Multiplication, 9, AdditionSubtraction, 3, -28, 11);
        }

        static void World(GameObject levels, LevelController.TypeOfWorld world, int count, LevelController.TypeOfWorld firstNeedsWorld, int firstNeedsLevel, float x, float y)
        {
            // The sign stands 2.5 units above the first level, with empty text of its own and a
            // key built from the world's name, e.g. "t_Addition".
            Txt(world + "Sign", levels, "", "t_" + world).gameObject.At(x, y + 2.5f);
            for (var n = 1; n <= count; n++)
            {
                var (types, modes, pipes) = Kind(world, n);
                // Levels step 3.5 units to the right, and even numbers rise by 1.5. In Addition,
                // level 1 is at (-28, -6), level 2 at (-24.5, -4.5) and level 9 at (0, -6), named
                // "Addition1" to "Addition9".
                var level = Obj(world.ToString() + n, levels).At(x + 3.5f * (n - 1), y + (n % 2 == 0 ? 1.5f : 0)).With<SpriteRenderer>().Box(1.5f, 1.5f);
                level.With<LevelController>(l =>
                {
                    l.World = world;
                    l.LevelNumber = n;
                    l.IsUnlocked = world == Addition && n == 1;
                    // Level 1 waits on the level passed in, e.g. Subtraction 1 on Addition 2;
                    // every later level waits on the one before it in its own world.
                    l.NeededLevelWorldToUnlock = n == 1 ? firstNeedsWorld : world;
                    l.NeededLevelToUnlock = n == 1 ? firstNeedsLevel : n - 1;
                    // Medal thresholds grow with the level number: level 4 needs 4 for bronze, 8
                    // for silver and 12 for gold.
                    l.BronzeScore = n;
                    l.SilverScore = n * 2;
                    l.GoldScore = n * 3;
                    l.TaskTypes = types.ToList();
                    l.TaskModes = modes.ToList();
                    l.PossiblePipes = pipes.ToList();
                    // Integer division groups levels by three: levels 1-3 give the first
                    // DifficultLevel value, 4-6 the second and 7-9 the third.
                    l.Difficult = (LevelController.DifficultLevel)((n - 1) / 3);
                    l.Speed = LevelController.SpeedLevel.Slow;
                    // Levels 1-3 get their own key per world, e.g. "t_level_desc_Subtraction_2";
                    // later levels share a key by number, e.g. "t_level_info_0_5" for level 5 of
                    // any world.
                    l.Description = n <= 3 ? "t_level_desc_" + world + "_" + n : "t_level_info_0_" + n;
                    // Only the last level of each world is a marker: Addition 9, Subtraction 8,
                    // AdditionSubtraction 3 and Multiplication 9.
                    l.IsMarker = n == count;
                });
                // Each level gets three medal children, named after their medal.
                foreach (var medal in new[] { "Bronze", "Silver", "Gold" })
                {
                    Obj(medal, level).With<SpriteRenderer>().With<Medal>();
                }
            }
        }

        static void Menus()
        {
            // c is the UIController; the menus built below are stored in its fields as
            // GameObjects.
            var ui = Obj("UI").With<UIController>(out var c);
            // Its Awake starts the open-menu list that the levels read every frame.
            ui.With<WorldMenu>(m => m.IngameMenu = true);

            c.IngameMenu = Obj("IngameMenu", ui).With<Assets.Scripts.World.Menus.IngameMenu>();
            Btn("Settings", c.IngameMenu, c.ShowSettingMenuExternal, "Settings");
            Btn("Shop", c.IngameMenu, c.ShowShopMenuExternal, "Shop");
            // The notification icon is made as a child of the ingame menu rather than of the
            // button, and it starts inactive; UserInfoButton receives it as its NotificationIcon.
            var user = Btn("UserInfoButton", c.IngameMenu, c.ShowUserMenuExternal, "Profile").gameObject;
            user.With<UserInfoButton>(u => u.NotificationIcon = Img("NotificationIcon", c.IngameMenu, false).gameObject);
            c.UserInfoButton = user;
            // One counter per currency, each writing into its own Amount text child. The lambda
            // reads the loop's type, which C# gives as a fresh variable on each pass.
            foreach (var type in new[] { AmountInfo.Type.Diamond, AmountInfo.Type.Bronze, AmountInfo.Type.Silver, AmountInfo.Type.Gold })
            {
                var amount = Obj(type + "Amount", c.IngameMenu);
                amount.With<AmountInfo>(a =>
                {
                    a.AmountType = type;
                    a.Amount = Txt("Amount", amount);
                });
            }

            // The about and language menus are built before the settings menu, which keeps
            // references to both.
            var about = Menu<AboutMenu>("AboutMenu", ui);
            about.Version = Txt("Version", about.gameObject);
            Btn("Privacy", about.gameObject, about.ShowPrivacyPolicy, "Privacy policy");
            Btn("AboutClose", about.gameObject, about.Close, "Close");

            var language = Menu<LanguageMenu>("LanguageMenu", ui);
            foreach (var name in new[] { "English", "French", "German" })
            {
                // foreach gives each pass its own name, so each button selects its own language
                // rather than the last one in the list.
                Btn(name, language.gameObject, () => language.SelectLanguage(name), name);
            }
            Btn("LanguageClose", language.gameObject, language.Close, "Close");

            var setting = Menu<SettingMenu>("SettingMenu", ui);
            setting.SoundImage = Btn("Sound", setting.gameObject, setting.SoundSwitch, "Sound").image;
            setting.MusicImage = Btn("Music", setting.gameObject, setting.MusicSwitch, "Music").image;
            Btn("Language", setting.gameObject, setting.Language, "Language");
            Btn("About", setting.gameObject, setting.Info, "About");
            setting.AboutMenu = about;
            setting.LanguageMenu = language;
            c.SettingMenu = setting.gameObject;

            // The avatar menu is made before the name and user menus, since both hold it for their
            // ChooseAvatar.
            var avatars = Menu<AvatarMenu>("AvatarMenu", ui);
            avatars.AvatarPrefab = Prefabs.AvatarRowPrefab;
            avatars.AvatarHolder = Holder("Avatars", avatars.gameObject);
            Btn("AvatarClose", avatars.gameObject, avatars.Close, "Close");

            var named = Menu<NameMenu>("NameMenu", ui);
            Txt("Title", named.gameObject, "What is your name?");
            Input("NameInput", named.gameObject, named.OnUserNameChanged);
            named.ErrorMessage = Txt("NameError", named.gameObject, "The name needs at least 3 letters.").gameObject;
            named.AvatarMenu = avatars;
            Btn("NameAvatar", named.gameObject, named.ChooseAvatar, "Choose bird");
            Btn("NameOk", named.gameObject, named.OnOk, "OK");
            c.NameMenu = named.gameObject;

            // The invite menu is passed into UserMenu, where the add-friends panel holds it.
            var invite = Menu<InvateFriendsMenu>("InviteMenu", ui);
            Btn("InviteSocial", invite.gameObject, invite.InvateViaFacebook, "Invite friends");
            Btn("InviteLink", invite.gameObject, invite.ShareLink, "Share link");
            Btn("InviteClose", invite.gameObject, invite.Close, "Close");
            c.UserMenu = UserMenu(ui, avatars, invite);

            var shop = Menu<Assets.Scripts.World.Menus.ShopMenu>("ShopMenu", ui);
            var s = shop.gameObject;
            // The Purchaser sits on the shop's own object, which starts inactive, so its Awake
            // waits until the shop is first shown.
            shop.Purchaser = s.AddComponent<Purchaser>();
            shop.Diamonds40 = Btn("Diamonds40", s, () => shop.BuyConsumabl("diamonds40"), "");
            shop.Diamonds200 = Btn("Diamonds200", s, () => shop.BuyConsumabl("diamonds200"), "");
            shop.Diamonds400 = Btn("Diamonds400", s, () => shop.BuyConsumabl("damonds400"), "");
            shop.Diamonds800 = Btn("Diamonds800", s, () => shop.BuyConsumabl("damonds800"), "");
            // The NoAds button sits inside General, not directly on the shop.
            shop.General = Obj("General", s);
            shop.NoAds = Btn("NoAds", shop.General, () => shop.BuyNonConsumable("noads"), "");
            shop.RestoreButton = Btn("Restore", s, shop.RestorePurchases, "Restore purchases").gameObject;
            Btn("ShopClose", s, shop.Close, "Close");
            c.ShopMenu = s;

            var fail = Menu<Assets.Scripts.World.Menus.ConnectionFailMenu>("ConnectionFailMenu", ui);
            Txt("Message", fail.gameObject, "", "t_connection_error_text");
            Btn("ConnectionFailOk", fail.gameObject, fail.Close, "OK");
            c.ConnectionFailMenu = fail.gameObject;

            var notification = Menu<NotificationMenu>("NotificationInfo", ui);
            notification.NotificationText = Txt("NotificationText", notification.gameObject);
            Btn("NotificationClose", notification.gameObject, notification.Close, "OK");
            c.NotificationInfo = notification.gameObject;

            var bird = Menu<Assets.Scripts.World.Menus.BirdMessageInfoMenu>("BirdMessageInfoMenu", ui);
            bird.gameObject.AddComponent<Animator>();
            bird.NotificationText = Txt("BirdText", bird.gameObject);
            Btn("BirdMessageOk", bird.gameObject, bird.Close, "OK");
            c.BirdMessageInfoMenu = bird.gameObject;

            var unlock = Menu<UnlockCharMenu>("UnlockCharMenu", ui);
            Txt("Title", unlock.gameObject, "New bird unlocked!");
            unlock.Product = Img("Product", unlock.gameObject);
            Btn("UnlockCharOk", unlock.gameObject, unlock.Close, "OK");
            c.UnlockMenu = unlock.gameObject;

            var world = Menu<UnlockWorldMenu>("UnlockWorldMenu", ui);
            world.Sign = Img("Sign", world.gameObject);
            world.Text = Txt("UnlockWorldText", world.gameObject);
            Btn("UnlockWorldOk", world.gameObject, world.Close, "OK");
            c.UnlockWorldMenu = world.gameObject;

            var rate = Menu<RateUsMenu>("RateUsMenu", ui);
            Txt("Title", rate.gameObject, "Do you like the game? Please rate it.");
            Btn("RateUs", rate.gameObject, rate.RateUs, "Rate now");
            Btn("RateLater", rate.gameObject, rate.Close, "Later");
            c.RateUsMenu = rate.gameObject;

            var close = Menu<CloseGameMenu>("CloseGameMenu", ui);
            Txt("Title", close.gameObject, "Quit the game?");
            Btn("CloseGameYes", close.gameObject, close.CloseGame, "Yes");
            Btn("CloseGameNo", close.gameObject, close.Close, "No");
            c.CloseGameMenu = close.gameObject;

            var level = Menu<LevelMenu>("LevelMenu", ui);
            var l = level.gameObject;
            // The level and description texts go under Level, with LevelText inside a Ribbon.
            // Unlike the four medal images, they are not stored in the menu.
            var info = Obj("Level", l);
            Txt("LevelText", Obj("Ribbon", info));
            Txt("DescriptionText", info);
            level.Bronze = MedalImage("Bronze", l);
            level.Silver = MedalImage("Silver", l);
            level.Gold = MedalImage("Gold", l);
            // BestScore is built like a medal, as an image with a Score text, and kept as Flag.
            level.Flag = MedalImage("BestScore", l);
            Btn("Play", l, level.StartLevel, "Play");
            Btn("LevelClose", l, level.Close, "Close");
            c.LevelMenu = l;

            var message = Menu<InfoMenu>("InfoMenu", ui);
            message.Title = Txt("Title", message.gameObject);
            message.Message = Txt("Message", message.gameObject);
            Btn("InfoOk", message.gameObject, message.Close, "OK");
            c.InfoMenu = message.gameObject;
        }

        /// <summary>
        /// A menu object, hidden (and not yet awake) until its Open.
        /// </summary>
        static T Menu<T>(string name, GameObject parent) where T : Menu
        {
            // AddComponent is called on the GameObject that the With chain returns, so the method
            // returns the new T component rather than the object.
            return Obj(name, parent, false).With<RectTransform>().AddComponent<T>();
        }

        /// <summary>
        /// A medal image with its score below.
        /// </summary>
        static GameObject MedalImage(string name, GameObject parent)
        {
            var medal = Img(name, parent).gameObject;
            // The score text is a child of the medal image.
            Txt("Score", medal);
            return medal;
        }

        /// <summary>
        /// Profile, friends and add-friends panels behind three tabs.
        /// </summary>
        static GameObject UserMenu(GameObject ui, AvatarMenu avatars, InvateFriendsMenu invite)
        {
            var menu = Menu<UserMenu>("UserMenu", ui);
            var m = menu.gameObject;

            // Only the profile panel starts active; the friends and add-friends panels are made
            // inactive by passing false.
            var profile = Obj("UserInfo", m).With<UserInfoMenu>(out var u);
            Txt("NameLabel", profile, "Name");
            u.PlayerName = Input("PlayerName", profile, u.OnUserNameChanged);
            u.PlayerId = Txt("PlayerId", profile);
            u.Avatar = Img("Avatar", profile);
            u.AvatarMenu = avatars;
            u.FBConnected = Btn("Connect", profile, u.ConnectToFacebook, "").gameObject;
            Btn("ChooseAvatar", profile, u.ChooseAvatar, "Choose bird");
            Btn("Share", profile, u.Share, "Share");

            var friends = Obj("Friends", m, false).With<FriendsController>(out var f);
            f.FriendsHolder = Holder("FriendList", friends);
            f.FriendEntry = Prefabs.FriendRowPrefab;
            f.InfoText = Txt("FriendsInfo", friends, "", "");

            var add = Obj("AddFriends", m, false).With<AddFriendsController>(out var a);
            a.PlayerIdField = Input("PlayerIdInput", add);
            Btn("Search", add, a.SearchFriend, "Search");
            Btn("Invite", add, a.Invate, "Invite");
            a.FriendsHolder = Holder("UserList", add);
            a.UserEntry = Prefabs.UserRowPrefab;
            a.InfoText = Txt("AddFriendsInfo", add, "", "");
            a.InvateMenu = invite;

            // Tabs are made in panel order: profile, friends, add friends. Each tab object is
            // named after its panel, e.g. "UserInfoTab", and holds a button such as "OpenUserInfo"
            // that calls the tab's OnTriggered.
            var tabs = new List<Tab>();
            foreach (var panel in new[] { profile, friends, add })
            {
                var tab = Obj(panel.name + "Tab", m).With<RectTransform>().With<Image>().AddComponent<Tab>();
                tab.Menu = panel;
                Btn("Open" + panel.name, tab.gameObject, tab.OnTriggered, panel.name);
                tabs.Add(tab);
            }
            // TabController gets the list only after all three tabs exist.
            m.With<TabController>(t => t.Tabs = tabs);
            Btn("UserClose", m, menu.Close, "Close");
            // The caller stores this GameObject, not the UserMenu component, in
            // UIController.UserMenu.
            return m;
        }
    }
}
