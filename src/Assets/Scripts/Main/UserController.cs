using Assets.Scripts.Model;

namespace Assets.Scripts.Main
{
    /// <summary>
    /// Keeps the profile in static fields; GetSaveData reads these together with GameController's
    /// diamonds and ad-free flag.
    /// </summary>
    public class UserController {
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public static string UserName;

        /// <summary>
        /// Gets or sets the avatar.
        /// </summary>
        /// <value>
        /// The avatar.
        /// </value>
        public static string Avatar;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public static string Identifier;

        public static string ServerVersion;
        public static bool HasFriendRequests;

        /// <summary>
        /// Changes the name of the user.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns>True if the name was valid and has been saved</returns>
        public static bool ChangeUserName(string userName) {
            // Validation trims spaces, but the stored name is the untrimmed input cut to 15
            // characters.
            if (!UserNameValid(userName)) {
                return false;
            }
            UserName = userName.Truncate(15);
            Save();
            return true;
        }

        public static bool ChangeAvatar(string avatarName) {
            Avatar = avatarName;
            Save();
            PlayerController.AvatarChanged();
            return true;
        }

        /// <summary>
        /// Valid when the name has at least 3 characters after trimming spaces; null is invalid.
        /// </summary>
        public static bool UserNameValid(string userName) {
            if (userName != null) {
                userName = userName.Trim(' ');
                if (userName.Length > 2) {
                    return true;
                }
            }
            return false;
        }

        private static Assets.Scripts.Model.User GetSaveData() {
            return new User {
                Name = UserName,
                Avatar = Avatar,
                Diamonds = GameController.Diamonds,
                NoAds = GameController.NoAds,
                ServerVersion = ServerVersion,
                Identifier = Identifier
            };
        }

        public static void Save(bool online = true) {
            SaveGameController.Instance.SaveUser(GetSaveData(), online);
        }

        /// <summary>
        /// A missing save leaves the current values unchanged.
        /// </summary>
        public static void Load() {
            var user = SaveGameController.Instance.LoadUser();
            if (user == null) {
                return;
            }
            UserName = user.Name;
            Avatar = user.Avatar;
            Identifier = user.Identifier;
            ServerVersion = user.ServerVersion;
            GameController.Diamonds = user.Diamonds;
            // NoAds is copied only when true, so loading never turns off an ad-free state that is
            // already set.
            if (user.NoAds) {
                GameController.NoAds = user.NoAds;
            }
            // Writes back locally only, without the online save.
            Save(false);
        }
    }
}
