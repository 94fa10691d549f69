/*
 * Shows one level before play: medal icons dimmed when not earned, a localized title and
 * description, the medal thresholds and the level's score. Opening makes that level
 * GameController.CurrentLevel. Starting saves through LevelsController.LoadLevel, closes the menu
 * and switches to the game scene.
 */
using UnityEngine.UI;
using UnityEngine;
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class LevelMenu : WorldMenu
	{
		LevelController _levelController;

		public GameObject Bronze;
		public GameObject Silver;
		public GameObject Gold;
		public GameObject Flag;

		bool OnlyFriends = false;

		public void Open( LevelController levelController ) {
			_levelController = levelController;

			Init ();
			
			// LoadLevel later replaces this LevelInfo with a new one whose LastScore is set, so
			// the value set here only lasts while the menu is open.
			GameController.CurrentLevel = new LevelController.LevelInfo (_levelController);
			base.Open ();
		}

		public void StartLevel () {
			StartGame();
		}

		void StartGame(){
			// Needs a live LevelsController, because LoadLevel saves through its scene instance.
			LevelsController.LoadLevel(_levelController);

			Close();

			MainController.SwitchScene("HighscoreGame");
		}

		void SetMedalImage(Image image, bool hasMedal){
			// Keeps the image's color and sets only its alpha: 1 for an earned medal and 0.4 for
			// one not yet earned.
			if (hasMedal) {
				Color c = image.color;
				c.a = 1;
				image.color = c;
			} else {
				Color c = image.color;
				c.a = 0.4f;
				image.color = c;
			}
		}

		void Init(){

			// includeInactive is true, so images on inactive children are also found.
			SetMedalImage(Bronze.GetComponentInChildren<Image>(true), _levelController.HasBronze);
			SetMedalImage(Silver.GetComponentInChildren<Image>(true), _levelController.HasSilver);
			SetMedalImage(Gold.GetComponentInChildren<Image>(true), _levelController.HasGold);

			Transform levelText = transform.Find ("Level/Ribbon/LevelText");
			SetText (levelText.GetComponent<Text> (), GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue( "t_level" ) + " " + _levelController.LevelNumber);

			Transform descriptionText = transform.Find ("Level/DescriptionText");
            // The level's Description is used as a localization key, not as display text.
            SetText(descriptionText.GetComponent<Text>(), GenericSingletonClass<LanguageController>.Instance.GetLocalizedValue(_levelController.Description));

			SetText (Bronze.GetComponentInChildren<Text> (true), _levelController.BronzeScore.ToString());
			SetText (Silver.GetComponentInChildren<Text> (true), _levelController.SilverScore.ToString());
			SetText (Gold.GetComponentInChildren<Text> (true), _levelController.GoldScore.ToString());
			SetText (Flag.GetComponentInChildren<Text> (true), _levelController.Score.ToString());
		}

		void SetText (Text text, string content){
			text.text = content;
		}
	}
}
