using System.Collections.Generic;
using Assets.Scripts.Main;

namespace Assets.Scripts.Model
{

    /// <summary>
    /// Filled from GameController when constructed, so creating an instance captures the current
    /// settings.
    /// </summary>
    public class GameInfo : Model
    {
        /// <summary>
        /// Gets or sets a value indicating whether [play music].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [play music]; otherwise, <c>false</c>.
        /// </value>
        public bool PlayMusic;

        /// <summary>
        /// Gets or sets a value indicating whether [play sound].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [play sound]; otherwise, <c>false</c>.
        /// </value>
        public bool PlaySound;

        /// <summary>
        /// Gets or sets a value indicating whether [first start].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [first start]; otherwise, <c>false</c>.
        /// </value>
        public bool FirstStart;

        /// <summary>
        /// Gets or sets a value indicating whether [has rated].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has rated]; otherwise, <c>false</c>.
        /// </value>
        public bool HasRated;

        /// <summary>
        /// The play time
        /// </summary>
        public int PlayTime;

        /// <summary>
        /// The last played level
        /// </summary>
        public string LastPlayedLevel;

        /// <summary>
        /// The counter
        /// </summary>
        public int Counter;

        /// <summary>
        /// The tutorials seen
        /// </summary>
        public List<string> TutorialsSeen;

        /// <summary>
        /// Initializes a new instance of the <see cref="GameInfo"/> class.
        /// </summary>
        public GameInfo()
        {
            Counter = GameController.Counter;
            HasRated = GameController.HasRated;
            PlayMusic = GameController.Music;
            PlaySound = GameController.Sound;
            FirstStart = GameController.FirstStart;
            LastPlayedLevel = GameController.LastPlayedLevel;
            // Shares the same list reference, so later changes to either show in both.
            TutorialsSeen = GameController.TutorialsSeen;
        }
    }
}
