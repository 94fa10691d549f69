/*
 * Avatar pairs a character sprite with its name and, in the constructor, sets the unlock
 * requirements it inherits from Unlockable from a fixed table keyed by that name. Most entries
 * need a level index in a given world; "prof" and "king" need medal counts instead. Names missing
 * from the table leave the inherited fields untouched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World
{
    public class Avatar : Unlockable
    {
        public Sprite Sprite;
        public string Name;

        /// <summary>
        /// The requirements are set as soon as the avatar is created, so AvatarController can sort
        /// on them straight after loading.
        /// </summary>
        public Avatar(string name, Sprite sprite)
        {
            Name = name;
            Sprite = sprite;
            SetNeededMedals();
        }

        private void SetNeededMedals()
        {
            // Matching is on the exact, case-sensitive sprite name.
            switch (Name)
            {
                // Level 0 of the Addition world is the lowest requirement in the table;
                // FriendEntry also falls back to this avatar.
                case "orange":
                    WorldToUnlock = LevelController.TypeOfWorld.Addition;
                    LevelToUnlock = 0;
                break;

                // Second-tier avatars need level 9 in most worlds but level 8 in Subtraction and
                // Division.
                case "dotted":
                    WorldToUnlock = LevelController.TypeOfWorld.Addition;
                    LevelToUnlock = 9;
                    break;

                case "green":
                    WorldToUnlock = LevelController.TypeOfWorld.Subtraction;
                    LevelToUnlock = 8;
                    break;

                case "white":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtraction;
                    LevelToUnlock = 9;
                    break;

                case "black":
                    WorldToUnlock = LevelController.TypeOfWorld.Multiplication;
                    LevelToUnlock = 9;
                    break;

                case "purple":
                    WorldToUnlock = LevelController.TypeOfWorld.Division;
                    LevelToUnlock = 8;
                    break;

                // "military2" is a separate entry from "military", which needs level 27 of
                // Addition.
                case "military2":
                    WorldToUnlock = LevelController.TypeOfWorld.MultiplicationDivision;
                    LevelToUnlock = 9;
                    break;
                case "panda":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtractionMultiplicationDivision;
                    LevelToUnlock = 9;
                    break;
                // Third tier: level 18, or 17 in Subtraction and Division.
                case "mummy":
                    WorldToUnlock = LevelController.TypeOfWorld.Addition;
                    LevelToUnlock = 18;
                break;
                case "satan":
                    WorldToUnlock = LevelController.TypeOfWorld.Subtraction;
                    LevelToUnlock = 17;
                    break;

                case "pingu":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtraction;
                    LevelToUnlock = 18;
                    break;

                case "angle":
                    WorldToUnlock = LevelController.TypeOfWorld.Multiplication;
                    LevelToUnlock = 18;
                    break;

                case "bee":
                    WorldToUnlock = LevelController.TypeOfWorld.Division;
                    LevelToUnlock = 17;
                    break;

                case "punk":
                    WorldToUnlock = LevelController.TypeOfWorld.MultiplicationDivision;
                    LevelToUnlock = 18;
                    break;
                case "thif":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtractionMultiplicationDivision;
                    LevelToUnlock = 18;
                break;
                // Fourth tier: level 27, or 26 in Subtraction and Division.
                case "military":
                    WorldToUnlock = LevelController.TypeOfWorld.Addition;
                    LevelToUnlock = 27;
                    break;

                case "sheep":
                    WorldToUnlock = LevelController.TypeOfWorld.Subtraction;
                    LevelToUnlock = 26;
                    break;

                case "ghost":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtraction;
                    LevelToUnlock = 27;
                    break;

                case "leo":
                    WorldToUnlock = LevelController.TypeOfWorld.Multiplication;
                    LevelToUnlock = 27;
                    break;

                case "dino":
                    WorldToUnlock = LevelController.TypeOfWorld.Division;
                    LevelToUnlock = 26;
                    break;

                case "tiger":
                    WorldToUnlock = LevelController.TypeOfWorld.MultiplicationDivision;
                    LevelToUnlock = 27;
                    break;
                case "unicorn":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtractionMultiplicationDivision;
                    LevelToUnlock = 27;
                break;
                // These three entries lie outside the regular tiers, with levels 4, 12 and 4.
                case "blue":
                    WorldToUnlock = LevelController.TypeOfWorld.Addition;
                    LevelToUnlock = 4;
                break;
                case "dracula":
                    WorldToUnlock = LevelController.TypeOfWorld.Multiplication;
                    LevelToUnlock = 12;
                break;
                case "frankenstein":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtractionMultiplicationDivision;
                    LevelToUnlock = 4;
                break;
                // Set by medal counts with no LevelToUnlock; gold is explicitly zero, so only
                // bronze and silver counts are required.
                case "prof":
                    WorldToUnlock = LevelController.TypeOfWorld.MultiplicationDivision;
                    MedalsBronzeToUnlock = 183;
                    MedalsSilverToUnlock = 183;
                    MedalsGoldToUnlock = 0;
                break;
                // Needs 183 medals of each kind, the largest requirement in the table.
                case "king":
                    WorldToUnlock = LevelController.TypeOfWorld.AdditionSubtractionMultiplicationDivision;
                    MedalsBronzeToUnlock = 183;
                    MedalsSilverToUnlock = 183;
                    MedalsGoldToUnlock = 183;
                break;
            }
        }
    }
}
