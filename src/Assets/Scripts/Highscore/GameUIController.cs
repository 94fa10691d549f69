/*
 * Owns the in-game menus and exposes static helpers that other scripts call to open them. Awake
 * records the single live controller and resolves the PauseMenu, IngameMenu and StartMenu
 * components. Start then either shows a one-time level tutorial message or opens the start menu
 * directly. The static methods depend on Awake having run and on the controller still existing,
 * since OnDestroy clears the reference they use.
 */
using System;
using Assets.Scripts.Highscore.Menus;
using Assets.Scripts.Main;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
	public class GameUIController : MonoBehaviour
	{
	    private static GameUIController _GameUIController;
	    public GameObject PauseMenu;
        public GameObject IngameMenu;
	    public GameObject StartMenu;
	    public BirdMessageInfoMenu BirdMessageMenu;

	    public static PauseMenu PauseMenuInstance;
	    public static StartMenu StartMenuInstance;
	    public static IngameMenu IngameMenuInstance;

        protected void Awake()
		{
		    _GameUIController = this;

		    PauseMenuInstance = _GameUIController.PauseMenu.GetComponent<PauseMenu>();
            IngameMenuInstance = _GameUIController.IngameMenu.GetComponent<IngameMenu>();
		    StartMenuInstance = _GameUIController.StartMenu.GetComponent<StartMenu>();

		    StartMenuInstance.Open();
            StartMenuInstance.Close();
            
		}

		protected void OnDestroy()
		{
			_GameUIController = null;
		    PauseMenuInstance = null;
		    IngameMenuInstance = null;
		}

		protected void OnDisable(){}

		protected void OnEnable(){}


		protected void Start()
		{

		    var key = "t_level_info_0_" + GameController.CurrentLevel.LevelNumber;

		    // For example, level 8 of a Division or Subtraction world uses the key
		    // t_level_info_0_9, while level 8 in any other world uses t_level_info_0_8.
		    if (GameController.CurrentLevel.World == World.LevelController.TypeOfWorld.Division || GameController.CurrentLevel.World == World.LevelController.TypeOfWorld.Subtraction)
		    {
		        if (GameController.CurrentLevel.LevelNumber == 8)
		        {
		            key = "t_level_info_0_9";
                }
		    }

            // A score above 1 on this level marks its tutorial as seen, so the message is skipped.
            if (GameController.CurrentLevel.Score > 1 && !GameController.TutorialsSeen.Contains(key))
            {
                GameController.TutorialsSeen.Add(key);
            }

            if (!GameController.TutorialsSeen.Contains(key))
            {
                var reason = GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue(key);
                // If there is no localized text for the key, the start menu opens with no message.
                // Otherwise it opens once the player closes the bird message.
                if (!string.IsNullOrEmpty(reason))
                    ShowBirdInfoMessages(
                        BirdMessageInfoMenu.BirdMessageType.Happy, reason,
                        ok => { StartMenuInstance.Open(); });
                else
                    StartMenuInstance.Open();
            }
            else
            {
                StartMenuInstance.Open();
		    }

            
		}

		protected void Update(){}

		public static void ShowBirdInfoMessages(BirdMessageInfoMenu.BirdMessageType type, string text,Action<bool> closeAction)
		{

			var birdMessageInfoMenu = _GameUIController.BirdMessageMenu.GetComponent<BirdMessageInfoMenu>();
			birdMessageInfoMenu.Open(text,type,closeAction);
		}


		
        public static void ShowProductMessage(int amount, ProductMessage.ProductType type)
		{
		    // Only the Diamond type shows anything; other product types are ignored.
		    if (type == ProductMessage.ProductType.Diamond)
		    {
                // The unlock coroutine runs on this controller, not on the menu.
                _GameUIController.StartCoroutine(IngameMenuInstance.UnlockDiamond(amount));
            }
		}



        public static void ShowLevelUnlocked()
        {
            _GameUIController.StartCoroutine(IngameMenuInstance.UnlockLevel());
        }

        public static void ShowPauseMenu()
        {
            IngameMenuInstance.Close();
            PauseMenuInstance.Open();
        }
    }

}
