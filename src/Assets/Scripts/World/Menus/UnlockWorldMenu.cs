/*
 * Announces a newly unlocked world by showing its sign icon and a localized line naming it. It
 * then opens with the caller's close callback, which LevelsController uses to start the player's
 * flight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main.UI;
using Assets.Scripts.Main;

namespace Assets.Scripts.World.Menus
{
	internal class UnlockWorldMenu : WorldMenu
	{
		public Image Sign;
		public Text Text;

		public void Open(LevelController.TypeOfWorld world, Action<bool> closeAction = null)
		{
			// The enum name builds the localization key; for example, AdditionSubtraction gives
			// "t_AdditionSubtraction".
			string worldName = System.Enum.GetName(typeof(LevelController.TypeOfWorld), world);

			SetSign (world);

			string name = GenericSingletonClass< LanguageController >.Instance.GetLocalizedValue("t_" + worldName);
			// The localized "t_new_world" text is used as a format string, with the localized
			// world name filling {0}.
			this.Text.text = String.Format( GenericSingletonClass< LanguageController >.Instance.GetLocalizedValue("t_new_world"), name );

			base.Open(closeAction);
		}

		void SetSign(LevelController.TypeOfWorld world) {
			
			string resourceName = String.Empty;

			// Single-operation worlds use scale 0.5, the two combined worlds 0.75 and the world
			// with all operations 1.
			switch( world ){
			case LevelController.TypeOfWorld.Addition:
				resourceName = "ICON_Plus";
				Sign.transform.localScale = new Vector3 (0.5f, 0.5f, 0f);
				break;
			case LevelController.TypeOfWorld.Subtraction:
				resourceName = "ICON_Minus";
				Sign.transform.localScale = new Vector3 (0.5f, 0.5f, 0f);
				break;
			case LevelController.TypeOfWorld.AdditionSubtraction:
				resourceName = "ICON_Plus_Minus";
				Sign.transform.localScale = new Vector3 (0.75f, 0.75f, 0f);
				break;
			case LevelController.TypeOfWorld.Multiplication:
				resourceName = "ICON_Multiply";
				Sign.transform.localScale = new Vector3 (0.5f, 0.5f, 0f);
				break;
			case LevelController.TypeOfWorld.Division:
				resourceName = "ICON_Division";
				Sign.transform.localScale = new Vector3 (0.5f, 0.5f, 0f);
				break;
			case LevelController.TypeOfWorld.MultiplicationDivision:
				resourceName = "ICON_Multiply_Division";
				Sign.transform.localScale = new Vector3 (0.75f, 0.75f, 0f);
				break;
			case LevelController.TypeOfWorld.AdditionSubtractionMultiplicationDivision:
				resourceName = "ICON_All";
				Sign.transform.localScale = new Vector3 (1f, 1f, 0f);
				break;
			}

			// The icon loads from Resources under "World/sign/"; for example, Addition loads
			// "World/sign/ICON_Plus".
			Sign.sprite = Resources.Load<Sprite>("World/sign/" + resourceName);
		}
	}
}
