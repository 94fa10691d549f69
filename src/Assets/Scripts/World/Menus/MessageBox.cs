/*
 * Fills a title and a message before the menu opens; the Close override only calls the base Close.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class MessageBox : WorldMenu
	{
		public Text Title = null;
		public Text Message = null;

		public void Open( string title, string message ){
			Title.text = title;
			Message.text = message;

			base.Open();
		}

		public override void Close ()
		{
			base.Close ();
		}
	}
}
