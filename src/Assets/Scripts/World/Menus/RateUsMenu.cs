/*
 * Opens the store page, marks the game as rated, then closes the menu.
 */
using UnityEngine;
using Assets.Scripts.Main.UI;
using Assets.Scripts.Main;

namespace Assets.Scripts.World.Menus
{
	internal class RateUsMenu : WorldMenu
	{
		public void RateUs(){
			
			Application.OpenURL( GameController.ShopURL );

			GameController.HasRated = true;

			Close();
		}
	}
}
