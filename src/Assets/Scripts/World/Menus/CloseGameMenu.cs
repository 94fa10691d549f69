/*
 * Closes the menu first and then asks the application to quit.
 */
using UnityEngine;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class CloseGameMenu : WorldMenu
	{
		public void CloseGame(){
			Close();

			Application.Quit();
		}
	}
}
