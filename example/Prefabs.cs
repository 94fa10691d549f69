using Assets.Scripts.Highscore;
using Assets.Scripts.Highscore.Ads;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The prefabs the scripts load by path or hold in fields, registered once as assets.
    /// </summary>
    public static class Prefabs
    {
        public static readonly string[] WorldNames = { "Grass", "Snow", "Forest", "Asia", "Desert", "Jungle", "Beach" };

        public static Shot Bullet;
        public static Transform FriendRowPrefab;
        public static Transform UserRowPrefab;
        public static Transform AvatarRowPrefab;

        public static void Register()
        {
            LoadingScreen(EngineHost.CreatePrefab("Prefab/LoadingScreen"));
            EngineHost.CreatePrefab("Prefab/Game/ResultText").With<TextMesh>().With<MeshRenderer>();
            EngineHost.CreatePrefab("Prefab/Game/Advertising").With<Banner>();
            foreach (var world in WorldNames)
            {
                var level = EngineHost.CreatePrefab("Prefab/Game/Levels/" + world + "/Level");
                // The ground below y -9: deep, so that a bird sinking into it stays in touch.
                Obj("Ground", level).At(0, -29).Box(400, 40);
                Pipes(EngineHost.CreatePrefab("Prefab/Game/Levels/" + world + "/Pipes"));
            }

            // A body, so that it collides; it moves by itself, without gravity.
            Bullet = EngineHost.CreatePrefab("Prefab/Game/Shot").Tag("Shot").Box(0.4f, 0.4f).With<Rigidbody2D>(b => b.gravityScale = 0).AddComponent<Shot>();
            FriendRowPrefab = FriendRow(EngineHost.CreatePrefab("Prefab/World/FriendEntry"));
            UserRowPrefab = UserRow(EngineHost.CreatePrefab("Prefab/World/UserEntry"));
            var avatar = EngineHost.CreatePrefab("Prefab/World/AvatarEntry").With<RectTransform>().With<Image>().With<Button>();
            avatar.With<AvatarEntry>(a =>
            {
                a.Locked = Img("Locked", avatar).gameObject;
                a.Lock = Img("Lock", avatar).gameObject;
            });
            AvatarRowPrefab = avatar.transform;
        }

        /// <summary>
        /// The loading screen's texts; the first scene holds one and the prefab serves later switches.
        /// </summary>
        public static GameObject LoadingScreen(GameObject go)
        {
            return go.With<LoadingScreen>(l =>
            {
                l.Loading = Txt("Loading", go);
                l.TaskText = Txt("TaskText", go);
                l.ResultText = Txt("ResultText", go);
            });
        }

        /// <summary>
        /// The five pipe types, tagged as Pipe.Init reads them, each with one Math child per task
        /// stacked at the pipe's opening and solid parts above and below. The pipe's own box is a
        /// trigger that only the pipe looper notices.
        /// </summary>
        static void Pipes(GameObject root)
        {
            OnePipe(root, Pipe.TypeOfPipe.PipeOne, 0f);
            OnePipe(root, Pipe.TypeOfPipe.PipeTwo, 0.9f, -0.9f);
            OnePipe(root, Pipe.TypeOfPipe.PipeThree, 1.8f, 0f, -1.8f);
            OnePipe(root, Pipe.TypeOfPipe.PipeOneX, 0f);
            OnePipe(root, Pipe.TypeOfPipe.PipeOneXL, 0f);
        }

        static void OnePipe(GameObject root, Pipe.TypeOfPipe type, params float[] maths)
        {
            var pipe = Obj(type.ToString(), root).Tag(type.ToString()).Box(1.6f, 60, true).With<Pipe>(p => p.PipeType = type);
            foreach (var y in maths)
            {
                var math = Obj("Math", pipe).At(0, y).Tag("Math").Box(1.6f, 1.7f).With<Animator>().With<Math>();
                Obj("Text", math).With<TextMesh>().With<MeshRenderer>();
            }
            // Solid parts from the outer tasks' edges up and down.
            Obj("Top", pipe).At(0, maths[0] + 15.9f).Box(1.6f, 30).With<PipeColider>();
            Obj("Bottom", pipe).At(0, maths[maths.Length - 1] - 15.9f).Box(1.6f, 30).With<PipeColider>();
        }

        static Transform FriendRow(GameObject row)
        {
            row.With<RectTransform>().With<Image>().With<FriendEntry>(out var entry);
            entry.RankText = Txt("Rank", row);
            entry.PlayerText = Txt("Player", row);
            entry.Avatar = Img("Avatar", row);
            entry.Medals = Obj("Medals", row);
            entry.BronzeMedals = Txt("BronzeMedals", entry.Medals);
            entry.SilverMedals = Txt("SilverMedals", entry.Medals);
            entry.GoldMedals = Txt("GoldMedals", entry.Medals);
            Btn("Unfriend", entry.Medals, entry.Unfriend, "Unfriend");
            entry.Confirm = Obj("Confirm", row);
            Btn("Accept", entry.Confirm, entry.Accept, "Accept");
            return row.transform;
        }

        static Transform UserRow(GameObject row)
        {
            row.With<RectTransform>().With<Image>().With<UserEntry>(out var entry);
            entry.PlayerText = Txt("Player", row);
            entry.Avatar = Img("Avatar", row);
            entry.Pending = Txt("Pending", row, "Invited").gameObject;
            entry.SendFriendRequestButton = Btn("SendRequest", row, entry.FriendRequest, "Add").gameObject;
            entry.AbortFriendRequestButton = Btn("AbortRequest", row, entry.AbortRequest, "Cancel").gameObject;
            return row.transform;
        }
    }
}
