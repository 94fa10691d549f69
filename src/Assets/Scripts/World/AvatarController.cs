/*
 * Builds the singleton list of player avatars from every sprite under Resources "Player/Chars",
 * skipping "santa". AchievementController is initialised first in Awake because the sort reads its
 * unlocked avatar names. The list is ordered with unlocked avatars first, then by the unlock
 * requirements each Avatar set in its constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

namespace Assets.Scripts.World {
    public class AvatarController : GenericSingletonClass<AvatarController> {
        public List<Avatar> Avatars;

        public void Awake()
        {
            GenericSingletonClass<AchievementController>.Instance.Init();
            LoadSprites();
        }

        void LoadSprites()
        {
            Avatars = new List<Avatar>();
            var spriteArray = Resources.LoadAll<Sprite>("Player/Chars");
            foreach (var sprite in spriteArray)
            {
                if (sprite.name == "santa") continue;
                var avatar = new Avatar(sprite.name, sprite);
                Avatars.Add(avatar);
            }

            // Keys in order: unlocked first, then silver medals, gold medals, the world's enum
            // value and the level; e.g. among locked avatars, "prof" and "king" with 183 silver
            // sort after any avatar with a smaller silver requirement.
            Avatars = Avatars.OrderByDescending(a => GenericSingletonClass<AchievementController>.Instance.UnlockedAvatars.Contains(a.Name))
                .ThenBy(a => a.MedalsSilverToUnlock).ThenBy(a => a.MedalsGoldToUnlock).ThenBy(a => (int)a.WorldToUnlock).ThenBy(a => a.LevelToUnlock).ToList();
        }
    }
}
