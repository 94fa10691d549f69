/*
 * Each instance is one level node on the world map. It holds the level's settings, score and medal
 * thresholds, turns a tap on its collider into a flight of the player to it, and opens the level
 * menu once the player has arrived. Unlock state and score come in through UpdateLevel, Unlock or
 * FinishedLevel, and each of these redraws the sprite through HandleUnlock and the medal children
 * through HandleMedals. IsUnlockable and IsWorldUnlockable decide whether a given finished level
 * opens this one. Static helpers map a world type to colours and operator sets, and the nested
 * LevelInfo carries a copy of the settings and score.
 */
using Assets.Scripts.Highscore.MathTasks;

using static Assets.Scripts.Highscore.Pipe;
using Assets.Scripts.Main;
using Assets.Scripts.Model;
using Assets.Scripts.World.Menus;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.World

{
    public class LevelController : MonoBehaviour
    {
        public List<TypeOfPipe> PossiblePipes;
        public bool MultiplePipesPossible;
        public int MaxPipeDifficultLevel;
        public float MinPipeSpace;
        public float MaxPipeSpace;
        public TypeOfWorld World;
        public SpeedLevel Speed;
        public DifficultLevel Difficult;
        public int LevelNumber;
        public string Description;
        public bool IsUnlocked;
        public int Score;
        public int BronzeScore;
        public int SilverScore;
        public int GoldScore;
        public int NeededLevelToUnlock;
        public Effect GraphicEffect;
        public TypeOfWorld NeededLevelWorldToUnlock;
        /// <summary>
        /// Selects the coloured marker sprites instead of the plain level sprite tinted by
        /// difficulty. See HandleUnlock.
        /// </summary>
        public bool IsMarker;

        private BoxCollider2D _Collider2D;
        /// <summary>
        /// Set by OnClick. It stays true until the player stands on this level or a touch ends
        /// outside its collider. While it is true, Update keeps checking whether to open the menu.
        /// </summary>
        private bool _TouchedToLevel;
        private bool _OverLevel;
        private SpriteRenderer _Renderer;

        private Medal _Gold;
        private Medal _Silver;
        private Medal _Bronze;

        private Sprite _SpriteLocked;
        private Sprite _SpriteMarkerUnlockedBlue;
        private Sprite _SpriteMarkerFinishedBlue;
        private Sprite _SpriteMarkerUnlockedGreen;
        private Sprite _SpriteMarkerFinishedGreen;
        private Sprite _SpriteMarkerUnlockedYellow;
        private Sprite _SpriteMarkerFinishedYellow;
        private Sprite _SpriteMarkerLocked;
        private Color _EasyColor;
        private Color _MediumColor;
        private Color _HardColor;
        private Color _Yellow;

        public List<MathTask.TaskType> TaskTypes;
        public List<MathTask.TaskMode> TaskModes;

        #region proberties
        /// <summary>
        /// A medal counts as earned when Score reaches its threshold. With Bronze 10, Silver 20,
        /// Gold 30 and Score 25, HasBronze and HasSilver are true and HasGold is false.
        /// </summary>
        public bool HasBronze
        {
            get
            {
                if (Score >= BronzeScore)
                    return true;
                return false;
            }
        }

        public bool HasSilver
        {
            get
            {
                if (Score >= SilverScore)
                    return true;
                return false;
            }
        }

        public bool HasGold
        {
            get
            {
                if (Score >= GoldScore)
                    return true;
                return false;
            }
        }
        #endregion

        #region MonoBehaviour Events

        /// <summary>
        /// Caches components, loads every sprite variant from Resources, and finds the medal
        /// children. It then draws the initial state from the inspector values of IsUnlocked and
        /// Score.
        /// </summary>
        protected void Awake()
        {
            _Collider2D = GetComponent<BoxCollider2D>();
            _Renderer = GetComponent<SpriteRenderer>();
            if (_Renderer == null)
            {
                Debug.LogError("renderer is null: " + LevelNumber);
            }
            _SpriteMarkerUnlockedBlue = Resources.Load("World/Waypoints/level_marker", typeof(Sprite)) as Sprite;
            _SpriteMarkerFinishedBlue = Resources.Load("World/Waypoints/level_marker_finished", typeof(Sprite)) as Sprite;

            _SpriteMarkerUnlockedGreen = Resources.Load("World/Waypoints/level_marker_green", typeof(Sprite)) as Sprite;
            _SpriteMarkerFinishedGreen = Resources.Load("World/Waypoints/level_marker_finished_green", typeof(Sprite)) as Sprite;

            _SpriteMarkerUnlockedYellow = Resources.Load("World/Waypoints/level_marker_yellow", typeof(Sprite)) as Sprite;
            _SpriteMarkerFinishedYellow = Resources.Load("World/Waypoints/level_marker_finished_yellow", typeof(Sprite)) as Sprite;

            _SpriteLocked = Resources.Load("World/Waypoints/level_deactivated", typeof(Sprite)) as Sprite;
            _SpriteMarkerLocked = Resources.Load("World/Waypoints/level_deactivated_marker", typeof(Sprite)) as Sprite;
            
            // Shows the locked look until HandleUnlock below decides on the final sprite.
            _Renderer.sprite = IsMarker ? _SpriteMarkerLocked : _SpriteLocked;
            var medals = GetComponentsInChildren<Medal>();
            

            _TouchedToLevel = false;

            // Medal children are matched by exact object name. If one is missing the field stays
            // null, and the Show call in HandleMedals at the end of Awake throws.
            _Bronze = medals.FirstOrDefault(m => m.name == "Bronze");
            _Silver = medals.FirstOrDefault(m => m.name == "Silver");
            _Gold = medals.FirstOrDefault(m => m.name == "Gold");
            // The colours must be parsed before HandleUnlock runs at the end of Awake, because
            // HandleUnlock tints unlocked normal levels with them.
            ColorUtility.TryParseHtmlString("#18FF53FF", out _EasyColor);
            ColorUtility.TryParseHtmlString("#70FF00FF", out _EasyColor);
            ColorUtility.TryParseHtmlString("#00FFFFFF", out _MediumColor);
            _HardColor = Color.yellow;


            HandleUnlock();
            HandleMedals();
        }

        protected void OnDestroy()
        {

        }

        protected void OnDisable()
        {

        }

        protected void OnEnable()
        {

        }

        protected void Start()
        {

        }

        /// <summary>
        /// Seconds of unpaused time that must pass after a pause or an open menu before taps are
        /// read again.
        /// </summary>
        public float waitingTime = 0.5f;
        private bool wasPaused = false;
        private float timer;
        /// <summary>
        /// While the game is paused or any world menu is open, input is ignored and wasPaused is
        /// set. After that, frames only add to the timer until it passes waitingTime. At 0.5 s and
        /// 0.02 s per frame that takes about 26 frames. Only then does touch handling resume.
        /// </summary>
        protected void Update()
        {
            if (GameController.IsGamePaused() || WorldMenu.OpenMenus.Count > 0)
            {
                wasPaused = true;
                return;
            }
            if (wasPaused)
            {
                timer += Time.deltaTime;
                if (timer > waitingTime)
                {
                    timer = 0f;
                    wasPaused = false;
                }

                return;
            }
            HandleTouch();
            if (_TouchedToLevel)
            {
                ShowMenuWhenPlayerReached();

            }
        }

        /// <summary>
        /// Mouse counterpart of HandleTouch. On release of the left button it either clicks this
        /// level, if the pointer is over its collider, or clears the touched flag.
        /// </summary>
        private void HandleWin()
        {
            if (Input.GetMouseButtonUp(0))
            {
                var worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (_Collider2D == Physics2D.OverlapPoint(worldPos))
                {
                    OnClick(null);
                }
                else
                {
                    _TouchedToLevel = false;
                }
            }
        }

        #endregion

        #region Private
        /// <summary>
        /// Every level on the map runs this check for the same first touch. When the touch ends,
        /// the level under it gets OnClick, and every other level clears its touched flag, so only
        /// the most recently tapped level waits for the player.
        /// </summary>
        private void HandleTouch()
        {
            if (Input.touchCount > 0)
            {
                _OverLevel = true;

                var worldPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    _OverLevel = true;
                }
                // _OverLevel is already true for any active touch, so this branch is taken every
                // time a touch exists. Only the Ended phase below acts.
                if (_OverLevel)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        if (_Collider2D == Physics2D.OverlapPoint(worldPos))
                        {
                            OnClick(null);
                        }
                        else
                        {
                            _TouchedToLevel = false;
                        }
                        _OverLevel = false;
                    }
                }
            }

        }


        /// <summary>
        /// Runs the same path as a real tap. The reached callback is passed to the player's flight
        /// when the level is unlocked.
        /// </summary>
        public void SimulateClick(Action<bool> reached)
        {
            OnClick(reached);
        }

        /// <summary>
        /// A locked level still sets the touched flag, but the player does not move, and
        /// ShowMenuWhenPlayerReached never opens a menu for it.
        /// </summary>
        private void OnClick(System.Action<bool> reached)
        {
            if (IsUnlocked)
                PlayerController.FlapToPosition(transform.position, reached);

            _TouchedToLevel = true;
        }

        /// <summary>
        /// The menu opens only when the player is within 0.01 units of this level, is not moving,
        /// and the camera is not zooming. The flag is cleared first, so the menu is not opened
        /// again on the next frame.
        /// </summary>
        private void ShowMenuWhenPlayerReached()
        {
            if (!PlayerController.IsInMovement() && !CameraDragMove.IsOnZooming() && Vector3.Distance(PlayerController.GetPosition(), transform.position) < 0.01f)
            {
                _TouchedToLevel = false;

                if (IsUnlocked)
                {
                    UIController.ShowLevelMenu(this);
                }
            }
        }

        #endregion

        #region Public
        /// <summary>
        /// First shows medals for the run's LastScore, then takes the stored unlock state and score
        /// from level and redraws. Finally it reveals medals that are still hidden with a delay and
        /// sound, and only after that invokes action.
        /// </summary>
        public void FinishedLevel(LevelInfo level, System.Action<bool> action)
        {
            Score = GameController.CurrentLevel.LastScore;
            HandleMedals();
            IsUnlocked = level.IsUnlocked;
            Score = level.Score;
            HandleUnlock();
            // Runs after the delayed medal reveal. It adds one to each global medal counter for
            // every medal this level holds at that moment.
            StartCoroutine(HandleMedalsWithEffect(b =>
            {
                if (HasBronze)
                    LevelsController.MedalsBronze++;
                if (HasSilver)
                    LevelsController.MedalsSilver++;
                if (HasGold)
                    LevelsController.MedalsGold++;

                action(b);
            }));
        }

        /// <summary>
        /// levelController is the level that was just finished. This level opens when it is still
        /// locked, names that level's number and world as its prerequisite, and that level holds
        /// any medal. Level 1 of the three combined worlds is never opened here; IsWorldUnlockable
        /// handles it.
        /// </summary>
        public bool IsUnlockable(LevelController levelController)
        {
            if (!IsUnlocked)
            {
                if (World == TypeOfWorld.MultiplicationDivision || World == TypeOfWorld.AdditionSubtraction || World == TypeOfWorld.AdditionSubtractionMultiplicationDivision)
                {
                    if (LevelNumber == 1)
                    {
                        return false;
                    }
                }
                if (NeededLevelToUnlock == levelController.LevelNumber && NeededLevelWorldToUnlock == levelController.World && levelController.HasMedal())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// First level of a combined world opens only when both of its source worlds have their
        /// given final level at bronze, e.g. Addition 9 and Subtraction 8 for AdditionSubtraction,
        /// Multiplication 9 and Division 8 for MultiplicationDivision;
        /// the passed level is one side and the other is looked up in levels.
        /// </summary>
        public bool IsWorldUnlockable(LevelController levelController, List<LevelController> levels)
        {
            // Returns false straight away for an unlocked level or any level other than number 1
            // of a combined world.
            if (!IsUnlocked)
            {
                if (World == TypeOfWorld.MultiplicationDivision || World == TypeOfWorld.AdditionSubtraction || World == TypeOfWorld.AdditionSubtractionMultiplicationDivision)
                {
                    if (LevelNumber == 1)
                    {
                        if (World == TypeOfWorld.AdditionSubtraction && levelController.World == TypeOfWorld.Addition && levelController.LevelNumber == 9 && levelController.HasBronze)
                        {
                            return levels.Any(l => l.World == TypeOfWorld.Subtraction && l.LevelNumber == 8 && l.HasBronze);
                        }
                        if (World == TypeOfWorld.AdditionSubtraction && levelController.World == TypeOfWorld.Subtraction && levelController.LevelNumber == 8 && levelController.HasBronze)
                        {
                            return levels.Any(l => l.World == TypeOfWorld.Addition && l.LevelNumber == 9 && l.HasBronze);
                        }
                        if (World == TypeOfWorld.MultiplicationDivision && levelController.World == TypeOfWorld.Division && levelController.LevelNumber == 8 && levelController.HasBronze)
                        {
                            return levels.Any(l => l.World == TypeOfWorld.Multiplication && l.LevelNumber == 9 && l.HasBronze);
                        }
                        if (World == TypeOfWorld.MultiplicationDivision && levelController.World == TypeOfWorld.Multiplication && levelController.LevelNumber == 9 && levelController.HasBronze)
                        {
                            return levels.Any(l => l.World == TypeOfWorld.Division && l.LevelNumber == 8 && l.HasBronze);
                        }
                        // The all-operator world needs only MultiplicationDivision level 9 at
                        // bronze. No second world is looked up.
                        if (World == TypeOfWorld.AdditionSubtractionMultiplicationDivision && levelController.World == TypeOfWorld.MultiplicationDivision && levelController.LevelNumber == 9 && levelController.HasBronze)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool HasMedal()
        {
            return HasBronze || HasSilver || HasGold;
        }

        /// <summary>
        /// Sets the flag at once, but the sprite is redrawn inside the coroutine. This overload
        /// does not refresh the medals.
        /// </summary>
        public void Unlock(System.Action<bool> action)
        {
            IsUnlocked = true;
            StartCoroutine(UnlockWithEffect(action));
          
        }

        /// <summary>
        /// Immediate unlock without a callback. It redraws both the sprite and the medals in the
        /// same call.
        /// </summary>
        public void Unlock()
        {
            IsUnlocked = true;
            HandleUnlock();
            HandleMedals();
        }

        /// <summary>
        /// Applies persisted state loaded from storage. Both overloads copy the same two fields and
        /// redraw the same way.
        /// </summary>
        public void UpdateLevel(Level loadedData)
        {
            IsUnlocked = loadedData.IsUnlocked;
            Score = loadedData.Score;
            HandleUnlock();
            HandleMedals();
        }

        public void UpdateLevel(LevelInfo loadedData)
        {
            IsUnlocked = loadedData.IsUnlocked;
            Score = loadedData.Score;
            HandleUnlock();
            HandleMedals();
        }

        public Vector3 GetWorldPosition()
        {
            return gameObject.transform.position;
        }

        /// <summary>
        /// Returns the color for a type of world
        /// </summary>
        public static Color TextColor(TypeOfWorld world)
        {
            // Every world except MultiplicationDivision falls through with the starting value.
            // That includes Factory, which has no case.
            var color = "#000000";
            switch (world)
            {
                case TypeOfWorld.Addition:
                    break;
                case TypeOfWorld.Subtraction:
                    break;
                case TypeOfWorld.AdditionSubtraction:
                    break;
                case TypeOfWorld.Division:
                    break;
                case TypeOfWorld.Multiplication:
                    break;
                case TypeOfWorld.MultiplicationDivision:
                    color = "#EA8830FF";
                    break;
                case TypeOfWorld.AdditionSubtractionMultiplicationDivision:
                    break;
            }
            Color title;
            ColorUtility.TryParseHtmlString(color, out title);
            return title;
        }

        /// <summary>
        /// Only Subtraction replaces the default colour. All other worlds, including Factory, keep
        /// it.
        /// </summary>
        public static Color TaskColor(TypeOfWorld world)
        {
            var color = "#616162FF";
            switch (world)
            {
                case TypeOfWorld.Addition:
                    break;
                case TypeOfWorld.Subtraction:
                    color = "#EA8830FF";
                    break;
                case TypeOfWorld.AdditionSubtraction:
                    break;
                case TypeOfWorld.Division:
                    break;
                case TypeOfWorld.Multiplication:
                    break;
                case TypeOfWorld.MultiplicationDivision:
                    break;
                case TypeOfWorld.AdditionSubtractionMultiplicationDivision:
                    break;
            }
            Color title;
            ColorUtility.TryParseHtmlString(color, out title);
            return title;
        }

        /// <summary>
        /// Returns the count of operators which has to be created
        /// </summary>
        public static int OperatorCount(TypeOfWorld world)
        {
            // Factory has no case and returns 0. Otherwise the count equals the number of
            // operators GetPossibleOperators lists for the same world.
            var operatorCount = 0;
            switch (world)
            {
                case TypeOfWorld.Addition:
                    operatorCount = 1;
                    break;
                case TypeOfWorld.Subtraction:
                    operatorCount = 1;
                    break;
                case TypeOfWorld.AdditionSubtraction:
                    operatorCount = 2;
                    break;
                case TypeOfWorld.Division:
                    operatorCount = 1;
                    break;
                case TypeOfWorld.Multiplication:
                    operatorCount = 1;
                    break;
                case TypeOfWorld.MultiplicationDivision:
                    operatorCount = 2;
                    break;
                case TypeOfWorld.AdditionSubtractionMultiplicationDivision:
                    operatorCount = 4;
                    break;
            }
            return operatorCount;
        }

        /// <summary>
        /// Returns a list of operators which are possible for the first number
        /// </summary>
        public static List<string> GetPossibleOperatorsForFirstNumber(TypeOfWorld world)
        {
            // Subtraction and the all-operator world allow a leading minus as well as plus. Every
            // other listed world allows only plus, and Factory gets an empty list.
            List<string> possibleOperators = new List<string>();
            switch (world)
            {
                case TypeOfWorld.Addition:
                    possibleOperators.Add("+");
                    break;
                case TypeOfWorld.Subtraction:
                    possibleOperators.Add("+");
                    possibleOperators.Add("-");
                    break;
                case TypeOfWorld.AdditionSubtraction:
                    possibleOperators.Add("+");
                    possibleOperators.Add("-");
                    break;
                case TypeOfWorld.Division:
                    possibleOperators.Add("+");
                    break;
                case TypeOfWorld.Multiplication:
                    possibleOperators.Add("+");
                    break;
                case TypeOfWorld.MultiplicationDivision:
                    possibleOperators.Add("+");
                    break;
                case TypeOfWorld.AdditionSubtractionMultiplicationDivision:
                    possibleOperators.Add("+");
                    possibleOperators.Add("-");
                    break;
            }
            return possibleOperators;
        }

        /// <summary>
        /// Returns a list of operators which are possible for a type of world
        /// </summary>
        public static List<string> GetPossibleOperators(TypeOfWorld world)
        {
            // Each combined world lists the operators of its source worlds, in the same order.
            // Factory returns an empty list.
            List<string> possibleOperators = new List<string>();
            switch (world)
            {
                case TypeOfWorld.Addition:
                    possibleOperators.Add("+");
                    break;
                case TypeOfWorld.Subtraction:
                    possibleOperators.Add("-");
                    break;
                case TypeOfWorld.AdditionSubtraction:
                    possibleOperators.Add("+");
                    possibleOperators.Add("-");
                    break;
                case TypeOfWorld.Division:
                    possibleOperators.Add("/");
                    break;
                case TypeOfWorld.Multiplication:
                    possibleOperators.Add("*");
                    break;
                case TypeOfWorld.MultiplicationDivision:
                    possibleOperators.Add("*");
                    possibleOperators.Add("/");
                    break;
                case TypeOfWorld.AdditionSubtractionMultiplicationDivision:
                    possibleOperators.Add("+");
                    possibleOperators.Add("-");
                    possibleOperators.Add("*");
                    possibleOperators.Add("/");
                    break;
            }
            return possibleOperators;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Shows or hides each medal child from the current Score at once, with no delay or sound.
        /// </summary>
        private void HandleMedals()
        {
            _Bronze.Show(HasBronze);
            _Silver.Show(HasSilver);
            _Gold.Show(HasGold);
        }

        /// <summary>
        /// Handles only medals whose object is not active in the hierarchy. Each one waits 0.4 s,
        /// plays the medal sound if earned, then calls Show. If all three are hidden and earned,
        /// they appear at 0.4, 0.8 and 1.2 s, and action(true) follows at 1.6 s.
        /// </summary>
        IEnumerator HandleMedalsWithEffect(Action<bool> action)
        {
            if (!_Bronze.gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(.4f);
                if (HasBronze)
                    SoundController.instance.PlaySingle(Sounds.NewMedal, 0f);
                _Bronze.Show(HasBronze);
            }
            if (!_Silver.gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(.4f);
                if (HasSilver)
                    SoundController.instance.PlaySingle(Sounds.NewMedal, 0f);
                _Silver.Show(HasSilver);
            }
            if (!_Gold.gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(.4f);
                if (HasGold)
                    SoundController.instance.PlaySingle(Sounds.NewMedal, 0f);
                _Gold.Show(HasGold);
            }
            yield return new WaitForSeconds(.4f);
            action(true);
        }

        /// <summary>
        /// The sprite is redrawn only when the level is unlocked. The callback runs whenever it is
        /// not null, whether or not a redraw happened.
        /// </summary>
        private IEnumerator UnlockWithEffect(System.Action<bool> action)
        {
            if (IsUnlocked)
            {
                HandleUnlock();
                yield return new WaitForSeconds(0.00f);
            }
            if (action != null)
            {
                action(true);
            }
        }

        /// <summary>
        /// Chooses the sprite and tint from IsUnlocked, IsMarker and Difficult. Marker sprites also
        /// depend on HasBronze through SetMarkerSprite.
        /// </summary>
        private void HandleUnlock()
        {
            var purple = new Color();
            ColorUtility.TryParseHtmlString("#F9CF74D8", out purple);

            if (IsUnlocked)
            {
                if (IsMarker) // marker?
                {
                    if (Difficult == DifficultLevel.Easy)
                    {
                        SetMarkerSprite(_SpriteMarkerUnlockedGreen, _SpriteMarkerFinishedGreen);
                    }
                    else if (Difficult == DifficultLevel.Medium)
                    {
                        SetMarkerSprite(_SpriteMarkerUnlockedBlue, _SpriteMarkerFinishedBlue);
                    }
                    else
                    {
                        // Hard and VeryHard both reach this branch and get the yellow marker pair.
                        SetMarkerSprite(_SpriteMarkerUnlockedYellow, _SpriteMarkerFinishedYellow);
                    }
                }
                else
                {// normal level?
                    // Unlocked normal levels keep the same sprite as locked ones. Only the
                    // difficulty tint set below tells them apart.
                    _Renderer.sprite = _SpriteLocked;
                    
                    if (Difficult == DifficultLevel.Easy)
                    {
                        _Renderer.color = _EasyColor;
                    }
                    else if (Difficult == DifficultLevel.Medium)
                    {
                        _Renderer.color = _MediumColor;
                    }
                    else
                    {
                        _Renderer.color = _HardColor;
                    }
                }
            }
            else
            {
                // Locked levels get the locked sprite, but the colour is left unchanged. A tint
                // set earlier by an unlocked state therefore stays in place.
                _Renderer.sprite = IsMarker ? _SpriteMarkerLocked : _SpriteLocked;
            }
        }

        /// <summary>
        /// Picks the finished variant once bronze is reached, otherwise the unlocked variant.
        /// </summary>
        private void SetMarkerSprite(Sprite unlocked, Sprite finished)
        {
            if (HasBronze)
            {
                _Renderer.sprite = finished;
            }
            else
            {
                _Renderer.sprite = unlocked;
            }
        }


        #endregion

        #region nested class / enum
        public enum Effect
        {
            None,
            Rain,
            Snow
        }

        public enum TypeOfWorld
        {
            Addition,
            Subtraction,
            AdditionSubtraction,
            Multiplication,
            Division,
            MultiplicationDivision,
            AdditionSubtractionMultiplicationDivision,
            /// <summary>
            /// Factory has no case in the colour, operator or world-name switches, so it gets each
            /// method's default result.
            /// </summary>
            Factory
        }

        public enum SpeedLevel
        {
            Slow,
            Medium,
            Fast,
            VeryFast,
            VeryVeryFast
        }

        public enum DifficultLevel
        {
            Easy,
            Medium,
            Hard,
            VeryHard
        }

        /// <summary>
        /// Class which holds basic level infos like Score, IsUnlocked
        /// </summary>
        public class LevelInfo
        {
            public List<TypeOfPipe> PossiblePipes;
            public bool MultiplePipesPossible;
            public int MaxPipeDifficultLevel;
            public float MinPipeSpace;
            public float MaxPipeSpace;
            public int MinNumber;
            public int MaxNumber;
            public TypeOfWorld World;
            public SpeedLevel Speed;
            public DifficultLevel Difficult;
            public DifficultLevel OriginalDifficultLevel;
            public int LevelNumber;
            public bool HasFinished;
            public bool IsUnlocked;
            public bool HasNewMedal;
            public int ShowInfo;
            public int BronzeScore;
            public int SilverScore;
            public int GoldScore;
            /// <summary>
            /// Defaults to 21. The constructor from a LevelController does not change it.
            /// </summary>
            public int IncreaseSpeed = 21;
            public int Score;
            public int LastScore;
            public int RunLimitStart;
            public int RunLimitEnd;
            public int DiamondAmount;
            public Effect GraphicEffect;

            public List<MathTask.TaskType> TaskTypes;
            public List<MathTask.TaskMode> TaskModes;

            public bool HasBronze
            {
                get
                {
                    if (Score >= BronzeScore)
                        return true;
                    return false;
                }
            }

            public bool HasSilver
            {
                get
                {
                    if (Score >= SilverScore)
                        return true;
                    return false;
                }
            }

            public bool HasGold
            {
                get
                {
                    if (Score >= GoldScore)
                        return true;
                    return false;
                }
            }

            public LevelInfo()
            {

            }

            /// <summary>
            /// Copies the controller's settings and score. The list fields share the controller's
            /// list objects, because only the references are copied. MinNumber, MaxNumber,
            /// LastScore, the run limits and ShowInfo keep their default values here.
            /// </summary>
            public LevelInfo(LevelController levelController)
            {
                PossiblePipes = levelController.PossiblePipes;
                MultiplePipesPossible = levelController.MultiplePipesPossible;
                MaxPipeDifficultLevel = levelController.MaxPipeDifficultLevel;
                MinPipeSpace = levelController.MinPipeSpace;
                MaxPipeSpace = levelController.MaxPipeSpace;
                World = levelController.World;
                Speed = levelController.Speed;
                LevelNumber = levelController.LevelNumber;
                IsUnlocked = levelController.IsUnlocked;
                TaskTypes = levelController.TaskTypes;
                TaskModes = levelController.TaskModes;
                Score = levelController.Score;
                BronzeScore = levelController.BronzeScore;
                SilverScore = levelController.SilverScore;
                GoldScore = levelController.GoldScore;
                GraphicEffect = levelController.GraphicEffect;
                // Fixed at 1 for every level built from a controller.
                DiamondAmount = 1;
                Difficult = levelController.Difficult;
                // Keeps the difficulty as it was when this object was built, so it stays known
                // even if Difficult is changed later.
                OriginalDifficultLevel = this.Difficult;
            }

            /// <summary>
            /// Maps the speed steps to 1 through 5 in declaration order. The final return gives 1
            /// for any value outside the enum's cases.
            /// </summary>
            public int GetSpeed()
            {
                switch (Speed)
                {
                    case SpeedLevel.Slow:
                        return 1;
                    case SpeedLevel.Medium:
                        return 2;
                    case SpeedLevel.Fast:
                        return 3;
                    case SpeedLevel.VeryFast:
                        return 4;
                    case SpeedLevel.VeryVeryFast:
                        return 5;
                }
                return 1;
            }

            public string GetWorldName()
            {
                var worldName = "Grass";
                // Reads the world of GameController.CurrentLevel, not this object's World. Any
                // world without a case, such as Factory, keeps "Grass".
                switch (GameController.CurrentLevel.World)
                {
                    case TypeOfWorld.Addition:
                        worldName = "Grass";
                        break;
                    case TypeOfWorld.Subtraction:
                        worldName = "Snow";
                        break;
                    case TypeOfWorld.AdditionSubtraction:
                        worldName = "Forest";
                        break;
                    case TypeOfWorld.Multiplication:
                        worldName = "Asia";
                        break;
                    case TypeOfWorld.Division:
                        worldName = "Desert";
                        break;
                    case TypeOfWorld.MultiplicationDivision:
                        worldName = "Jungle";
                        break;
                    case TypeOfWorld.AdditionSubtractionMultiplicationDivision:
                        worldName = "Beach";
                        break;
                }
                return worldName;
            }
        }

        #endregion
    }
}
