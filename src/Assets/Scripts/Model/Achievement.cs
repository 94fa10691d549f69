/*
 * Adds two string lists, UnlockedChars and UnlockedAchivements, to the base Model fields.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Model
{


    public class Achievement : Model
    {
        public List<string> UnlockedChars;

        public List<string> UnlockedAchivements;
    }
}
