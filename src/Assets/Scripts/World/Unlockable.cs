/*
 * Holds the conditions under which an item becomes unlockable: a medal count, finishing a given
 * level, or a number of unlocked levels. Each check is virtual, so subclasses can replace it.
 */
using Assets.Scripts.Main;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World
{
    public class Unlockable
    {
        public int MedalsBronzeToUnlock;
        public int MedalsSilverToUnlock;
        public int MedalsGoldToUnlock;

        public LevelController.TypeOfWorld WorldToUnlock;
        public int LevelToUnlock;
        public int LevelAmountToUnlock;

        public virtual bool IsUnlockableByMedal(int medalsBronze, int medalsSilver, int medalsGold)
        {
            // A bronze requirement of 0 turns medal unlocking off, whatever the silver and gold
            // requirements are. With requirements 3/1/0 and medals 4/1/0 the result is true.
            return MedalsBronzeToUnlock != 0
                   && medalsBronze >= MedalsBronzeToUnlock
                   && medalsSilver >= MedalsSilverToUnlock
                   && medalsGold >= MedalsGoldToUnlock;
        }

        public virtual bool IsUnlockableByLevel(LevelController.LevelInfo level)
        {
            // The level must match both the world and the level number, and its score must reach
            // the level's bronze score.
            return level.World == WorldToUnlock
                   && level.LevelNumber == LevelToUnlock
                   && level.Score >= level.BronzeScore;
        }

        /// <summary>
        /// With LevelAmountToUnlock left at 0, any non-negative count passes.
        /// </summary>
        public virtual bool IsUnlockedByLevelAmount(int unlockedLevels)
        {
            // True once the given count reaches the required amount.
            return unlockedLevels >= LevelAmountToUnlock;
        }

        /// <summary>
        /// Unlike IsUnlockableByLevel, this ignores the score entirely.
        /// </summary>
        public virtual bool IsUnlockedByLevel(LevelController.TypeOfWorld world, int level)
        {
            return LevelToUnlock == level && WorldToUnlock == world;
        }
    }
}
