using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Main;
using Assets.Scripts.Model;

namespace Assets.Scripts.World
{
    /// <summary>
    /// Keeps which avatars are unlocked (saved as an Achievement) and which became unlockable;
    /// CheckChars shows the unlockable ones and unlocks them.
    /// </summary>
    public class AchievementController : GenericSingletonClass<AchievementController>
    {
        /// <summary>
        /// The start avatar that is always unlocked.
        /// </summary>
        private const string _StartAvatar = "orange";

        public List<string> UnlockedAvatars = new List<string> { _StartAvatar };

        /// <summary>
        /// Filled by LevelsController with avatars whose level or medal goal is reached.
        /// </summary>
        public List<string> UnlockableAvatars = new List<string>();

        private Achievement _Achievement;

        /// <summary>
        /// Loads the saved unlocked avatars.
        /// </summary>
        public void Init()
        {
            _Achievement = SaveGameController.Instance.LoadAchievement() ?? new Achievement();
            UnlockedAvatars = _Achievement.UnlockedChars ?? new List<string>();
            if (!UnlockedAvatars.Contains(_StartAvatar))
            {
                UnlockedAvatars.Add(_StartAvatar);
            }
        }

        /// <summary>
        /// Unlocks and saves the next unlockable avatar and shows it; closing the menu goes on with
        /// the next one, until none is left.
        /// </summary>
        public void CheckChars()
        {
            if (UnlockableAvatars.Count == 0)
            {
                return;
            }

            var avatarName = UnlockableAvatars[0];
            UnlockableAvatars.RemoveAt(0);
            // AvatarController's Awake runs Init, so the saved avatars are loaded before saving.
            var avatar = AvatarController.Instance.Avatars.FirstOrDefault(a => a.Name == avatarName);

            if (!UnlockedAvatars.Contains(avatarName))
            {
                UnlockedAvatars.Add(avatarName);
            }
            _Achievement.UnlockedChars = UnlockedAvatars;
            SaveGameController.Instance.SaveAchievement(_Achievement);

            UIController.ShowUnlockCharMenu(avatar != null ? avatar.Sprite : null, closed => CheckChars());
        }
    }
}
