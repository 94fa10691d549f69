using Assets.Scripts.World;

namespace Assets.Scripts.Model {
    
    /// <summary>
    /// Saved state of one level: world, number, unlock flag, medals and score.
    /// </summary>
    public class Level : Model {
        /// <summary>
        /// Gets or sets the world.
        /// </summary>
        /// <value>
        /// The world.
        /// </value>
        public LevelController.TypeOfWorld World;

        /// <summary>
        /// The level number
        /// </summary>
        public int LevelNumber;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is unlocked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is unlocked; otherwise, <c>false</c>.
        /// </value>
        public bool IsUnlocked;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has bronze.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has bronze; otherwise, <c>false</c>.
        /// </value>
        public bool HasBronze;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has silver.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has silver; otherwise, <c>false</c>.
        /// </value>
        public bool HasSilver;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has gold.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has gold; otherwise, <c>false</c>.
        /// </value>
        public bool HasGold;

        /// <summary>
        /// The score
        /// </summary>
        public int Score;

        /// <summary>
        /// Initializes a new instance of the <see cref="Level"/> class.
        /// </summary>
        public Level() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Level"/> class.
        /// </summary>
        /// <param name="levelController">The level controller.</param>
        public Level(LevelController levelController) {
            // Copies each field once; later changes to the controller are not seen here.
            World = levelController.World;
            LevelNumber = levelController.LevelNumber;
            IsUnlocked = levelController.IsUnlocked;
            HasBronze = levelController.HasBronze;
            HasSilver = levelController.HasSilver;
            HasGold = levelController.HasGold;
            Score = levelController.Score;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Level"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        public Level(LevelController.LevelInfo level) {
            // Same field mapping as the controller constructor, taken from a LevelInfo.
            World = level.World;
            LevelNumber = level.LevelNumber;
            IsUnlocked = level.IsUnlocked;
            HasBronze = level.HasBronze;
            HasSilver = level.HasSilver;
            HasGold = level.HasGold;
            Score = level.Score;
        }
    }
}
