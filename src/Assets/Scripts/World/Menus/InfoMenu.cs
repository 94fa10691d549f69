/*
 * Fills the title and message texts before the base menu opens, so they show on first display.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class InfoMenu : WorldMenu
	{
		public Text Title;
		public Text Message;

		public void Open( string title, string message ){
			Title.text = title;
			Message.text = message;

			base.Open();
		}
	}
}
