/*
 * Builds the world-map state for the LevelController children of this object, then places the
 * player and camera. Start runs LoadLevels first: it merges saved level data into each level,
 * decides which levels are unlocked, counts medals into static totals and queues avatars that have
 * become unlockable. SetPlayerPosition then handles three cases: the first start, a return from a
 * finished level, or a normal return. A finished level goes through FinishedLevel into
 * UnlockPositions, which unlocks follow-up levels or worlds, flies the player there and saves.
 * Ready raises LevelsReady with the finished level, or with null when no level was just finished.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Main;
using Assets.Scripts.Model;

namespace Assets.Scripts.World
{
    public class LevelsController : MonoBehaviour
    {
        // Events
        public delegate void ReadyEvent (object sender, LevelController.LevelInfo finishedLevel);

        // Events
        public event ReadyEvent LevelsReady;

        // Fields
        public static int MedalsBronze;
        /// <summary>
        /// MedalsBronze, MedalsSilver and MedalsGold are recounted from zero on each LoadLevels,
        /// one for each level holding that medal, and feed the medal-based avatar check.
        /// </summary>
        public static int MedalsSilver;
        public static int MedalsGold;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; the static LoadLevel and AddEvent reach the scene
        /// instance only through this reference.
        /// </summary>
        static LevelsController _levelsController;
        /// <summary>
        /// The list order matters in two places. With no stored last-played key, the first unlocked
        /// level becomes current. In UnlockPositions, the last level unlocked in this order decides
        /// where the player flies.
        /// </summary>
        static List<LevelController> _Levels;
        /// <summary>
        /// The child level that matches GameController.CurrentLevel, set in LoadLevels;
        /// SetPlayerPosition and UnlockPositions dereference it, so one level must match.
        /// </summary>
        LevelController _currentLevelController;
        /// <summary>
        /// The LevelInfo passed with LevelsReady; it is null unless the player returned from a
        /// finished level.
        /// </summary>
        LevelController.LevelInfo _UnlockedLevel;
        

        // Methods
        public static void LoadLevel (LevelController levelController)
        {
            // Makes the chosen level current and starts LastScore equal to its stored Score, then
            // saves through the scene instance, so a LevelsController must exist when this is
            // called.
            GameController.CurrentLevel = new LevelController.LevelInfo(levelController);
            GameController.CurrentLevel.LastScore = GameController.CurrentLevel.Score;
            _levelsController.SaveLevels();
        }

        /// <summary>
        /// Runs before Start, so _Levels is filled before LoadLevels walks it.
        /// </summary>
        protected void Awake ()
        {
            _levelsController = this;

            _Levels = new List<LevelController>();
            // Without includeInactive, only LevelController components on active objects are
            // collected.
            _Levels = base.GetComponentsInChildren<LevelController> ().ToList<LevelController>();
            _currentLevelController = null;
        }

        protected void OnDestroy ()
        {
            // After this, SaveLevels returns early and the static members have no instance to work
            // through.
            _levelsController = null;
        }

        protected void OnDisable ()
        {
            // Subtracting the whole invocation list from itself leaves null, so every subscriber
            // is dropped; handlers added through AddEvent must be added again after the object is
            // re-enabled.
            if(_levelsController.LevelsReady != null){
                _levelsController.LevelsReady -= _levelsController.LevelsReady;
            }
        }

        protected void OnEnable ()
        {
        }

        protected void OnApplicationQuit ()
        {
        }

        protected void Start ()
        {
            // LoadLevels must come first because SetPlayerPosition relies on
            // _currentLevelController and the reset _UnlockedLevel.
            this.LoadLevels();
            this.SetPlayerPosition();
        }

        protected void Update ()
        {
        }

        // Methods
        void SetLevels ()
        {        
        }

        /// <summary>
        /// Walks every level once, in _Levels order, so each decision sees only the state earlier
        /// levels have reached.
        /// </summary>
        void LoadLevels()
        {
            // Totals restart at zero because the loop below counts every level again.
            MedalsBronze = 0;
            MedalsSilver = 0;
            MedalsGold = 0;
            _UnlockedLevel = null;

            // May be null, which skips the saved-data step and leaves each level to the fallback
            // unlock below.
            List<Level> levels = SaveGameController.Instance.LoadLevels();

            // True means a current level is already known. When there is none, the loop picks the
            // first unlocked level whose key matches LastPlayedLevel, or the first unlocked level
            // at all if no key is stored.
            bool setLastPlayed = true;
            string lastPlayedLevel = GameController.LastPlayedLevel;
            if(GameController.CurrentLevel == null){
                setLastPlayed = false;
            }

            foreach (LevelController level in _Levels)
            {
                bool isCurrentLevel = false;
                if (GameController.CurrentLevel != null && GameController.CurrentLevel.World == level.World && GameController.CurrentLevel.LevelNumber == level.LevelNumber) {
                    isCurrentLevel = true;
                }

                bool isFinishedBefore = false;
                if(isCurrentLevel) {
                    // A level that was just finished keeps its in-memory result, so saved data
                    // must not overwrite it (FinishedLevel applies and counts its medals).
                    isFinishedBefore = GameController.CurrentLevel.HasFinished;
                }
                // False only for the current level once it has finished, which keeps that level's
                // in-memory result.
                bool canUpdateLevel = !isFinishedBefore;

                if(levels != null){
                    // Saved entries are matched on World and LevelNumber.
                    Level savedLevel = levels.FirstOrDefault(l => level.World == l.World && level.LevelNumber == l.LevelNumber);
                    if( savedLevel != null){
                        // This runs before UpdateLevel, so Score is the value the level held
                        // before its saved data is applied. IsUnlockable reads the needed level's
                        // flags as they stand at this point, so a needed level later in _Levels is
                        // judged before its own saved data is applied.
                        level.IsUnlocked = level.Score > 0 || IsUnlockable(level);

                        if(canUpdateLevel)
                            level.UpdateLevel(savedLevel);
                    }
                }

                // Not finished and not unlocked?
                if ( canUpdateLevel && !level.IsUnlocked ){
                    // Covers levels with no saved entry and levels still locked after loading; a
                    // positive score or a bronze on the needed level unlocks them.
                    bool unlockable = level.Score > 0 || IsUnlockable (level);
                    if (unlockable)
                        level.Unlock ();
                }

                // Set lastPlayedLevel?
                if (!setLastPlayed && level.IsUnlocked ){
                    // The key is the world's enum name followed by the level number; for example,
                    // World Addition and level 3 give "Addition3".
                    if( string.IsNullOrEmpty(lastPlayedLevel) || lastPlayedLevel == (level.World.ToString() + level.LevelNumber) ){
                        GameController.CurrentLevel = new LevelController.LevelInfo(level);
                        setLastPlayed = true;
                        isCurrentLevel = true;
                    }
                }

                // This covers both a level matched against GameController.CurrentLevel and one
                // picked as last played just above.
                if (isCurrentLevel)
                {
                    _currentLevelController = level;
                }

                // Only unlocked levels with a bronze medal queue the avatar tied to them.
                if(level.IsUnlocked && level.HasBronze ){
                    IsCharUnlockableByLevel( level );
                }

                // Get medals
                if ( level.HasBronze ){
                    // Medals are counted whether or not the level is unlocked.
                    MedalsBronze += 1;
                }
                if ( level.HasSilver ){
                    MedalsSilver += 1;
                }
                if ( level.HasGold ){
                    MedalsGold += 1;
                }
            }

            // Get unlockable chars by medals
            IsCharUnlockableByMedals();
        }

        /// <summary>
        /// True when the level named by NeededLevelWorldToUnlock and NeededLevelToUnlock is
        /// unlocked and has bronze.
        /// </summary>
        bool IsUnlockable (LevelController level)
        {
            bool unlockable = _Levels.Any(l =>
                l.IsUnlocked &&
                l.World == level.NeededLevelWorldToUnlock &&
                l.LevelNumber == level.NeededLevelToUnlock &&
                l.HasBronze
            );

            // For level 1 of either combined world, that result is replaced by a second test,
            // applied only when the first one passed: bronze on Addition 9 and Subtraction 8, or
            // on Multiplication 9 and Division 8. For example, bronze on Addition 9 but none on
            // Subtraction 8 gives false for AdditionSubtraction 1.
            if (unlockable && level.LevelNumber == 1) {
                if (level.World == LevelController.TypeOfWorld.AdditionSubtraction || level.World == LevelController.TypeOfWorld.MultiplicationDivision) {
                    if (level.World == LevelController.TypeOfWorld.AdditionSubtraction) {
                        unlockable = _Levels.Any(l =>
                            l.World == LevelController.TypeOfWorld.Addition &&
                            l.LevelNumber == 9 && l.HasBronze
                        ) && _Levels.Any(l =>
                            l.World == LevelController.TypeOfWorld.Subtraction && 
                            l.LevelNumber == 8 && l.HasBronze
                        );
                    }

                    if (level.World == LevelController.TypeOfWorld.MultiplicationDivision) {
                        unlockable = _Levels.Any(l =>
                            l.World == LevelController.TypeOfWorld.Multiplication &&
                            l.LevelNumber == 9 && l.HasBronze
                        ) && _Levels.Any(l =>
                            l.World == LevelController.TypeOfWorld.Division && 
                            l.LevelNumber == 8 && l.HasBronze
                        );
                    }
                }
            }

            return unlockable;
        }

        /// <summary>
        /// Null input is ignored, which lets UnlockPositions pass the result of a search that may
        /// find no level with bronze.
        /// </summary>
        void IsCharUnlockableByLevel( LevelController level ){
            if (level == null) {
                return;
            }

            // Takes only the first avatar that is not yet unlocked and matches this world and
            // level, so a single call queues at most one.
            Avatar avatar = GenericSingletonClass< AvatarController >.Instance.Avatars.FirstOrDefault(a =>
                !GenericSingletonClass< AchievementController >.Instance.UnlockedAvatars.Contains(a.Name) &&
                a.IsUnlockedByLevel(level.World, level.LevelNumber)
            );

            // The name is added only once, so UnlockableAvatars keeps no duplicates.
            if (avatar != null && !GenericSingletonClass< AchievementController >.Instance.UnlockableAvatars.Contains(avatar.Name)) {
                GenericSingletonClass< AchievementController >.Instance.UnlockableAvatars.Add(avatar.Name);
            }
        }

        /// <summary>
        /// Depends on the static medal totals, so it must run after they are counted.
        /// </summary>
        void IsCharUnlockableByMedals(){
            List<Avatar> avatars = GenericSingletonClass< AvatarController >.Instance.Avatars.Where(a =>
                a.IsUnlockableByMedal (MedalsBronze, MedalsSilver, MedalsGold) &&
                !GenericSingletonClass< AchievementController >.Instance.UnlockedAvatars.Contains(a.Name)
            ).ToList();

            foreach (Avatar a in avatars) {
                if (!GenericSingletonClass< AchievementController >.Instance.UnlockableAvatars.Contains(a.Name))
                    GenericSingletonClass< AchievementController >.Instance.UnlockableAvatars.Add(a.Name);
            }
        }

        /// <summary>
        /// Saves level progress together with game and user data; it returns early once the scene
        /// instance is gone.
        /// </summary>
        void SaveLevels ()
        {
            if(_levelsController == null){
                return; 
            }

            // Locked levels are not written, so on the next load they have no saved entry and go
            // through the fallback unlock.
            List<Level> levels = new List<Level>();
            foreach (LevelController level in _Levels)
            {
                // Only save unlocked
                if(level.IsUnlocked)
                    levels.Add(new Level(level));
            }

            SaveGameController.Instance.SaveLevels(levels, true);
            GameController.Save();
            UserController.Save(true);
        }

        /// <summary>
        /// Callback from FinishedLevel. Every level is tested for a world unlock first and for a
        /// normal unlock second.
        /// </summary>
        void UnlockPositions (bool done)
        {
            // The player stays at the current level unless some level is unlocked below.
            Vector3 pos = _currentLevelController.GetWorldPosition();

            bool worldUnlocked = false;
            LevelController.TypeOfWorld world = LevelController.TypeOfWorld.Addition;
            // A later unlocked level overwrites pos, and a later unlocked world overwrites world,
            // so the last ones in _Levels order win.
            foreach(LevelController level in _Levels){
                if (level.IsWorldUnlockable(_currentLevelController, _Levels)) {
                    level.Unlock();
                    worldUnlocked = true;
                    world = level.World;
                    pos = level.GetWorldPosition();

                } else if (level.IsUnlockable(_currentLevelController)) {
                    level.Unlock();
                    pos = level.GetWorldPosition();
                }
            }

            // Passes the current level only when it has bronze; otherwise null is passed, which
            // the method ignores.
            IsCharUnlockableByLevel( _Levels.FirstOrDefault(l =>
                l.World == GameController.CurrentLevel.World &&
                l.LevelNumber == GameController.CurrentLevel.LevelNumber &&
                l.HasBronze
            ) );
            IsCharUnlockableByMedals();

            // When a world opens, the flight starts only after the world menu's callback runs.
            if(worldUnlocked)
            {
                UIController.ShowUnlockWorldMenu(world, (bool b) => {
                    PlayerController.FlapToPosition(pos, Ready);
                    // Clearing HasFinished lets the next LoadLevels treat this level like any
                    // other.
                    GameController.CurrentLevel.HasFinished = false;
                });
            }
            else{
                PlayerController.FlapToPosition(pos, Ready);
                GameController.CurrentLevel.HasFinished = false;
            }

            // Saving happens right away, not after the flight or the menu closes.
            SaveLevels();
        }

        /// <summary>
        /// Expects LoadLevels to have set _currentLevelController, because each path below uses it.
        /// </summary>
        void SetPlayerPosition()
        {
            if (GameController.FirstStart)
            {
                // On the first start: gives the starting diamonds, places the player, and waits
                // for the name menu to close before clicking the current level, zooming and
                // calling Ready.
                GameController.Diamonds = 5;

                PlayerController.SetPosition(new Vector2(-41.47f,-10.1f));

                UIController.ShowNameMenu((bool closed) => {

                    _currentLevelController.SimulateClick ((bool ready) => {
                        CameraDragMove.ZoomTo(5f, (bool done) => {
                            Ready();
                        });
                    });
                });

                return;
            }

            // Is the player back from a finished level?
            if (GameController.CurrentLevel.HasFinished) {
                // Keeping the finished level here lets Ready pass it with LevelsReady.
                // FinishedLevel runs only after the zoom completes and then calls UnlockPositions.
                _UnlockedLevel = GameController.CurrentLevel;
                PlayerController.SetPosition(_currentLevelController.transform.position);
                CameraDragMove.ZoomTo(5f, (bool done) => {
                    _currentLevelController.FinishedLevel(GameController.CurrentLevel, UnlockPositions);
                });
                return;
            }

            PlayerController.SetPosition(_currentLevelController.transform.position);
            CameraDragMove.ZoomTo(5f, (bool done) => {
                Ready();
            });
        }

        /// <summary>
        /// Needs a live scene instance; OnDisable drops every handler added here.
        /// </summary>
        public static void AddEvent (ReadyEvent callback)
        {
            _levelsController.LevelsReady += callback;
        }

        /// <summary>
        /// The bool parameter gives this method the callback shape that FlapToPosition and the zoom
        /// callbacks use.
        /// </summary>
        void Ready (bool done = true)
        {
            if(LevelsReady != null){
                LevelsReady(this, _UnlockedLevel);
            }
        }
    }
}
