using System;


namespace Assets.Scripts.Model
{
    /// <summary>
    /// One leaderboard row; YourScore marks the current player's entry.
    /// </summary>
    [Serializable]
    public class Score : Model
    {
        /// <summary>
        /// The rank.
        /// </summary>
        public int Rank;

        /// <summary>
        /// The name of the player.
        /// </summary>
        public string PlayerName;

        /// <summary>
        /// The avatar of the player.
        /// </summary>
        public string Avatar;

        /// <summary>
        /// The score of the world.
        /// </summary>
        public int WorldScore;

        /// <summary>
        /// A value indicating whether this is [your score].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [your score]; otherwise, <c>false</c>.
        /// </value>
        public bool YourScore;
    }

}
