/*
 * Turns the button's language string into a SystemLanguage, loads that language through the
 * language controller, then closes the menu.
 */
using UnityEngine;
using Assets.Scripts.Main.UI;
using Assets.Scripts.Main;

namespace Assets.Scripts.World.Menus
{
	internal class LanguageMenu : WorldMenu
	{
		public void SelectLanguage(string language){

			SystemLanguage l = GenericSingletonClass< LanguageController >.Instance.GetSystemLanguageByString(language);
			GenericSingletonClass< LanguageController >.Instance.LoadLanguage( l );

            Close();
		}
	}
}
